using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// HotSpiderSettings is global, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Spider.Tests
{
    /// <summary>
    /// A LorvaZa folder in the temp directory as the PMS lays it out (CONFIG.FPW, the interface
    /// folder with xml\ and xslt\), with the shipped spider.config read and pointed at it.
    /// </summary>
    sealed class Pms : IDisposable
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Root = Path.Combine(Path.GetTempPath(), "spider-" + Guid.NewGuid().ToString("N"));
        public readonly string Ifc;
        Process channel;
        readonly StringBuilder received = new StringBuilder();

        public Pms(params string[] flagFiles)
        {
            Ifc = Root + "/ifc/internet/spider/";
            Directory.CreateDirectory(Ifc + "xml");
            Directory.CreateDirectory(Ifc + "xslt");
            foreach (string xslt in Directory.GetFiles(Path.Combine(Bin, "xslt")))
                File.Copy(xslt, Ifc + "xslt/" + Path.GetFileName(xslt));
            File.WriteAllText(Root + "/CONFIG.FPW", "Default=" + Root + Environment.NewLine);
            File.Copy(Path.Combine(Bin, "avail_S.csv"), Ifc + "avail_S.csv");
            foreach (string flag in flagFiles)
                File.WriteAllText(Ifc + flag, "");
            HotSpiderSettings.Read(Path.Combine(Bin, "spider.config"));
            HotSpiderSettings.localPath = Root + "/";
            HotSpiderSettings.ifcPath = Ifc;
        }

        public string[] Log
        {
            get { return File.ReadAllLines(Ifc + "spider.Log"); }
        }

        /// <summary>Starts the Hotel-Spider stand-in on a free loopback port and points uri at it.</summary>
        public void StartChannel()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            ManualResetEventSlim ready = new ManualResetEventSlim();
            channel = new Process();
            channel.StartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "HotelSpider.exe") + "\" " + port + " " + HotSpiderSettings.requestorID
                + " " + HotSpiderSettings.messagePassword + " " + HotSpiderSettings.hotelCode + " \"" + Path.Combine(Bin, "reservations.xml") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            channel.OutputDataReceived += (sender, e) =>
            {
                lock (received) received.AppendLine(e.Data);
                ready.Set();
            };
            channel.Start();
            channel.BeginOutputReadLine();
            Assert.True(ready.Wait(30000), "Hotel-Spider stand-in did not start");
            HotSpiderSettings.uri = "http://127.0.0.1:" + port + "/";
        }

        /// <summary>Stops the stand-in and returns what it printed: each message it received and its answer.</summary>
        public string StopChannel()
        {
            if (channel != null && !channel.HasExited)
            {
                channel.Kill();
                channel.WaitForExit();
            }
            lock (received) return received.ToString();
        }

        public void Dispose()
        {
            StopChannel();
            Directory.Delete(Root, true);
        }
    }
}
