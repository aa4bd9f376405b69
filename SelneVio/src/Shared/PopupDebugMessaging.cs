/*
 * ShowPopup takes a message and has an empty body, so calls do nothing.
 */
namespace SelneVio.Shared
{
    public static class  PopupDebugMessaging
    {
        public static void ShowPopup(string message)
        {

        }
    }
}
