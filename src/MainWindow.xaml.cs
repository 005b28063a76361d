using System;
using TwinCAT.Ads;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
namespace WpfApp1
{
    public partial class MainWindow : Window
    {

        // Create a background worker to communication with ADS
        static BackgroundWorker adsCommunication;
        // Create a new ADS Client
        private TcAdsClient tcClient;
        // Create a new ADS Stream
        private AdsStream dataStream;
        // Create a new ADS Binary Reader
        private AdsBinaryReader binReader;

        // ADS address
        AmsAddress addr;

        // Startcommunication
        bool isStarted = false;

        public MainWindow()
        {
            InitializeComponent();

            //*** Settings needed for the background worker ***//
            adsCommunication = new BackgroundWorker();
            adsCommunication.WorkerReportsProgress = false;
            adsCommunication.WorkerSupportsCancellation = true;

            // DoWork runs on a pool thread, so it must not touch window controls;
            // RunWorkerCompleted is raised back on the UI thread.
            adsCommunication.DoWork += new DoWorkEventHandler(adsCommunication_DoWork);
            adsCommunication.RunWorkerCompleted += new RunWorkerCompletedEventHandler(adsCommunication_Complete);
            //*** End background worker ***//

            // create tcClient
            tcClient = new TcAdsClient();

            // sizeof uint = 4
            dataStream = new AdsStream(4);
            // The reader wraps the 4-byte stream, so each read covers one uint.
            binReader = new AdsBinaryReader(dataStream);

            // Subscribe to the ADS State Changed event
            tcClient.AdsStateChanged += new AdsStateChangedEventHandler(adsReportStateChange);

            //Assign the Connect click event
            BConnect.Click += new RoutedEventHandler(adsCommunication_Connect);

            // Release the ADS client when the window closes
            Closed += new EventHandler(MainWindow_Closed);
        }

        // Called when the window is closed
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            tcClient.Dispose();
        }

        // Called when background worker has finished.
        private void adsCommunication_Complete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restart background worker while the connection is open
            if (tcClient.IsConnected)
            {
                adsCommunication.RunWorkerAsync();
            }
        }

        // Called if the ADS State changes
        private void adsReportStateChange(object sender, AdsStateChangedEventArgs e)
        {
            // This handler can be raised off the UI thread; it only writes to the console.
            Console.WriteLine("adsStateChange: " + e.ToString());
        }
        // Connect/Disconnect
        private void adsCommunication_Connect(object sender, RoutedEventArgs e)
        {


            // Port 301 is fixed; only the network id comes from the text box, so the address is
            // rebuilt on every click, even when the click disconnects. A malformed id is written to
            // the console and only stops a connect.
            try
            {
                addr = new AmsAddress(FadsAdr.Text, 301);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: ");
                Console.WriteLine(ex.Message);
                if (!tcClient.IsConnected)
                {
                    return;
                }
            }

            if(tcClient.IsConnected)
            {
                // The worker is not restarted once the connection is closed, so the loop stops;
                // isStarted stays true once set.
                tcClient.Disconnect();
                BConnect.Content = "Connect";
            }
            else
            {
                tcClient.Connect(addr.NetId, addr.Port);
                // Restart background worker if it was not already busy
                if (!adsCommunication.IsBusy)
                {
                    // Calling RunWorkerAsync while the worker is busy throws, hence the IsBusy
                    // check.
                    adsCommunication.RunWorkerAsync();
                }
                // Connect may return without an open link, so the button text only changes once
                // IsConnected confirms it.
                if (tcClient.IsConnected)
                {
                    BConnect.Content = "Disconnect";
                }
            }


        }

        // Called when the background worker starts
        private void adsCommunication_DoWork(object sender, DoWorkEventArgs e)
        {
            // If the ADS connection is opened, start the communication
            if (tcClient != null && tcClient.IsConnected)
            {
                // isStarted is never reset to false; a lost connection ends the loop when the
                // worker completes.
                isStarted = true;
            }

            // Scan flow control
            if (!isStarted)
            {

            }

            // Check if the worker is cancelled
            else if (adsCommunication.CancellationPending == true)
            {
                // Cancel communication
                e.Cancel = true;
                // CancelAsync is never called, so this branch only runs if cancellation is
                // requested elsewhere.
                Console.WriteLine("adsCommunication_DoWork was cancelled!");
            }

            // Communication is running
            else
            {
                // Scan time is 50ms
                System.Threading.Thread.Sleep(50);
                try
                {
                    
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: ");
                    Console.WriteLine(ex.Message);
                }
                finally
                {
				}
            }
        }
    }
}
