// Stand-in for the TwinCAT.Ads client library and for the PLC behind it, with no network:
// a connect always reaches the target it names. It holds only what src/MainWindow.xaml.cs calls.
using System;
using System.IO;
using System.Linq;

namespace TwinCAT.Ads
{
    public class AmsAddress
    {
        public AmsAddress(string netId, int port)
        {
            // An AMS Net ID is six numbers from 0 to 255 joined by dots.
            string[] parts = netId.Split('.');
            if (parts.Length != 6 || !parts.All(p => p.All(char.IsAsciiDigit) && byte.TryParse(p, out _)))
            {
                throw new FormatException("Not an AMS Net ID: '" + netId + "'");
            }
            NetId = string.Join(".", parts.Select(byte.Parse));
            Port = port;
        }

        public string NetId { get; }
        public int Port { get; }
    }

    public delegate void AdsStateChangedEventHandler(object sender, AdsStateChangedEventArgs e);

    public class AdsStateChangedEventArgs : EventArgs
    {
        private readonly bool connected;
        private readonly string netId;
        private readonly int port;

        public AdsStateChangedEventArgs(bool connected, string netId, int port)
        {
            this.connected = connected;
            this.netId = netId;
            this.port = port;
        }

        public override string ToString()
        {
            return (connected ? "Connected to " : "Disconnected from ") + netId + ":" + port;
        }
    }

    public class TcAdsClient : IDisposable
    {
        private string netId;
        private int port;

        public bool IsConnected { get; private set; }

        public event AdsStateChangedEventHandler AdsStateChanged;

        public void Connect(string netId, int port)
        {
            this.netId = netId;
            this.port = port;
            SetConnected(true);
        }

        public void Disconnect()
        {
            SetConnected(false);
        }

        public void Dispose()
        {
            if (IsConnected)
            {
                Disconnect();
            }
        }

        private void SetConnected(bool connected)
        {
            IsConnected = connected;
            // This stub raises the event only from its own Connect and Disconnect, and the
            // arguments carry no ADS state, while the real TwinCAT client raises AdsStateChanged
            // when the target's ADS state changes and passes that state.
            AdsStateChanged?.Invoke(this, new AdsStateChangedEventArgs(connected, netId, port));
        }
    }

    public class AdsStream : MemoryStream
    {
        public AdsStream(int length) : base(new byte[length])
        {
        }
    }

    public class AdsBinaryReader : BinaryReader
    {
        public AdsBinaryReader(AdsStream stream) : base(stream)
        {
        }
    }
}
