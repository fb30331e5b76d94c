/*
 * Specializes ListController to Friend entries, as used by the invite popup.
 */
using UnityEngine;

public class PartyMemberInviteableListController : ListController<Friend>
{

}
