/*
 * Command ids that the debug panel sends through ChatService.SendSystemCommand. The three account
 * toggles share ToggleUserPaid; the text sent with them ("2", "4", "8") names the flag.
 */
namespace Client
{
    public static class SystemCommandId
    {
        public const int RequestPromotion = (int)Global.SystemCommands.RequestPromotion;
        public const int ToggleUserCoven = (int)Global.SystemCommands.ToggleUserPaid;
        public const int ToggleUserWebPremium = (int)Global.SystemCommands.ToggleUserPaid;
        public const int ToggleUserMobilePremium = (int)Global.SystemCommands.ToggleUserPaid;
    }
}
