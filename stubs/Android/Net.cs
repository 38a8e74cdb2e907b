// Stand-in for the Android OS API (Android.Net) that the game's Android files call.
namespace Android.Net
{
    /// <summary>
    /// The device here is always online.
    /// </summary>
    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo
        {
            get { return new NetworkInfo(); }
        }
    }

    public class NetworkInfo
    {
        public bool IsConnected
        {
            get { return true; }
        }
    }

    public class Uri
    {
        private readonly string _uriString;

        private Uri(string uriString)
        {
            _uriString = uriString;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _uriString;
        }
    }
}
