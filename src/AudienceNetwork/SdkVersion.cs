/*
 * Exposes the Audience Network SDK build version as a fixed string.
 */
namespace AudienceNetwork
{
    public class SdkVersion
    {
        public static string Build { get { return "4.22.0"; } }
    }
}
