/*
 * A notice, kept until it is shown and removed, that the user was kicked from a party.
 */
public class KickedFromPartyNotificationListData
{
}
