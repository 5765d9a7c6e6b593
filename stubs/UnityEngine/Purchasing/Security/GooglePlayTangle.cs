// Stand-in for UnityEngine.Purchasing.Security.GooglePlayTangle (a per-project generated key holder): holds no key here and gives an empty one.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
