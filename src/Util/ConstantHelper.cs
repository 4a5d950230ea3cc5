/*
 * Query key and cookie name that carry the visitor's mobile or desktop choice.
 */
namespace Dorvatix.Mobile.MobileChannel.Util
{
    internal static class ConstantHelper
    {
        internal const string PreferredContentType = "pct";
        internal const string PreferredContentCookieName = "DorvatixMobilePreferredContent";
    }
}
