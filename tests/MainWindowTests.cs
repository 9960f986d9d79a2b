/*
 * xUnit tests drive the real MainWindow on the test thread while a loopback TcpListener plays the
 * device the window connects to. Each test gets a fresh instance, so the constructor makes a
 * temporary folder the current directory, shows the window and starts a Forms timer that answers
 * modal dialogs from the answers queue and logs their captions. Click, Send and Wait pump messages
 * with DoEvents until a condition holds, so the window's own timers can read the socket between
 * steps. Dispose stops both timers before disposing the window and socket, then restores the
 * directory and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace XYform.Tests
{
    // Kazdy test bezi v nove slozce; adresa zarizeni je 127.0.0.1 z konfigurace testu (App.config).
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Dispose must switch back here before deleting folder, because the constructor, and then
        /// the window, make folder and its log subfolder current.
        /// </summary>
        readonly string startFolder = Directory.GetCurrentDirectory();
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly List<string> captions = new List<string>();
        /// <summary>
        /// Each string answers one dialog: a button caption, with ampersands ignored, or a rooted
        /// path to type as the save dialog's file name before pressing Save.
        /// </summary>
        readonly Queue<string> answers = new Queue<string>();
        /// <summary>
        /// A Forms timer ticks on the UI thread, so it still fires inside a modal dialog's message
        /// loop and during Wait's DoEvents.
        /// </summary>
        readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };
        readonly MainWindow window;
        /// <summary>
        /// The dialog last answered; it stays visible until the queued click runs, so later ticks
        /// skip it instead of spending another answer on it.
        /// </summary>
        Form answered;
        TcpListener listener;
        Socket device;

        public MainWindowTests()
        {
            // bez konfigurace testu by se okno pripojovalo na skutecnou adresu zarizeni
            Type settings = typeof(MainWindow).Assembly.GetType("XYform.Properties.Settings");
            Assert.Equal("127.0.0.1", settings.GetProperty("DeviceAddress").GetValue(settings.GetProperty("Default").GetValue(null)));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            window = new MainWindow();
            window.Show();
            answerer.Tick += AnswerDialog;
            answerer.Start();
        }

        public void Dispose()
        {
            answerer.Dispose();
            // Timer1 okna jinak tika dal a cetl by ze socketu dalsiho testu (socket je static)
            ((IDisposable)typeof(MainWindow).GetField("Timer1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window)).Dispose();
            window.Dispose();
            device?.Close();
            listener?.Stop();
            Directory.SetCurrentDirectory(startFolder);
            Directory.Delete(folder, true);
        }

        T Find<T>(string name) where T : Control => (T)window.Controls.Find(name, true)[0];
        Chart Plot => Find<Chart>("graph_XY");
        Axis AxisX => Plot.ChartAreas[0].AxisX;
        Axis AxisY => Plot.ChartAreas[0].AxisY;
        string Display => Find<TextBox>("display").Text;

        // Odpovida na modalni okna (MessageBox, dialog ulozeni) jako uzivatel: tlacitkem
        // s danym textem, nebo zapsanim cesty do jmena souboru a potvrzenim.
        void AnswerDialog(object sender, EventArgs e)
        {
            // The most recently opened visible form other than the window is taken as the dialog
            // to answer.
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != window && f.Visible);
            if (dialog == null || dialog == answered || answers.Count == 0) return;
            answered = dialog;
            string answer = answers.Dequeue();
            captions.Add(dialog.Text);
            List<Control> controls = All(dialog).ToList();
            // A rooted path, such as folder\run.txt, goes into the enabled editable combo box that
            // holds the file name, and then Save is pressed.
            if (Path.IsPathRooted(answer))
            {
                controls.OfType<ComboBox>().First(c => c.Enabled && c.DropDownStyle == ComboBoxStyle.DropDown).Text = answer;
                answer = "Save";
            }
            // az po navratu z Tick, jinak by dalsi modalni okno (napr. prepsat soubor?) nikdo neodpovedel
            dialog.BeginInvoke((Action)controls.OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick);
        }

        /// <summary>
        /// Flattens the control tree depth first, each control before its children, so buttons
        /// nested inside panels are found too.
        /// </summary>
        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        static void Wait(Func<bool> done)
        {
            // DoEvents lets the window's timers, its socket reading and the answerer run between
            // checks; after ten seconds the final assert fails with timed out.
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        void Click(string button, params string[] dialogAnswers)
        {
            // Answers are queued before the click because a handler that opens a modal dialog
            // keeps PerformClick from returning until the timer has answered it.
            foreach (string answer in dialogAnswers) answers.Enqueue(answer);
            Find<Button>(button).PerformClick();
            Wait(() => answers.Count == 0);
        }

        void Connect()
        {
            listener = new TcpListener(IPAddress.Loopback, 9876);
            // The port is fixed, so ReuseAddress lets each test bind it again right after the
            // previous test stopped its listener.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Click("connect");
            device = listener.AcceptSocket();
            // Makes Command throw after five seconds instead of hanging when the window sends
            // nothing.
            device.ReceiveTimeout = 5000;
        }

        string Command()
        {
            var buffer = new byte[64];
            // Decodes whatever one Receive delivers, at most 64 bytes, for example "start\r" after
            // Start is clicked.
            return Encoding.ASCII.GetString(buffer, 0, device.Receive(buffer));
        }

        void Send(string lines)
        {
            device.Send(Encoding.ASCII.GetBytes(lines));
            // Gives the last line as the display shows it: "ok\n\r" loses its trailing \r and
            // splits to "ok\n", and NULs are dropped, so "hel\0lo" is awaited as hello.
            string last = lines.TrimEnd('\r').Split('\r').Last().Replace("\0", "");
            Wait(() => Display.EndsWith(last));
        }

        void AssertInitialPlot()
        {
            Assert.Equal(new[] { -0.4, 0.4, -0.4, 0.4 }, new[] { AxisX.Minimum, AxisX.Maximum, AxisY.Minimum, AxisY.Maximum });
            Assert.True(Plot.Series["posXY"].Points.Single().IsEmpty);
        }

        [Fact]
        public void Start_OpensWithConnectOnlyEmptyPlotAndLogFolder()
        {
            Assert.Equal("Odometry", window.Text);
            Assert.True(Find<Button>("connect").Enabled);
            Assert.False(Find<Button>("start").Enabled);
            Assert.False(Find<Button>("Reset").Enabled);
            Assert.Equal("", Display);
            Assert.Equal("Position XY", Find<GroupBox>("Graph").Text);
            AssertInitialPlot();
            Assert.Equal(new[] { 0.1, 0.1 }, new[] { AxisX.Interval, AxisY.Interval });
            Assert.Equal(ChartDashStyle.Dot, AxisX.MajorGrid.LineDashStyle);
            Assert.Equal(" Y [m]", AxisX.Title);
            Assert.Equal(Color.DarkRed, AxisX.TitleForeColor);
            Assert.Equal(" X [m]", AxisY.Title);
            Assert.True(File.Exists(Path.Combine(folder, "log.txt")));
            Assert.Equal(Path.Combine(folder, "log"), Directory.GetCurrentDirectory());
        }

        [Fact]
        public void Connect_ToDevice_EnablesStartAndReset()
        {
            Connect();
            Assert.StartsWith("Pripojeno!", Display);
            Assert.True(Find<Button>("start").Enabled);
            Assert.True(Find<Button>("Reset").Enabled);
        }

        [Fact]
        public void Connect_WithNothingListening_ShowsNetworkErrorAndKeepsStartDisabled()
        {
            Click("connect", "OK");
            Assert.Equal(new[] { "Chyba site" }, captions);
            Assert.False(Find<Button>("start").Enabled);
            Assert.False(Find<Button>("Reset").Enabled);
        }

        [Fact]
        public void Run_ShowsEveryPieceAndPlotsOnlyLongXLinesGrowingTheAxes()
        {
            Connect();
            Send("X 5.0000 Y 5.0000 A 0.0\n\r");
            Click("start");
            Assert.Equal("start\r", Command());
            Assert.Equal("Stop", Find<Button>("start").Text);
            // Of these five pieces only the two full records that begin with X are plotted, so
            // with the initial empty point the series holds three points.
            Send("X 0.9000 Y 0.2000 A 10.0\n\rhel\0lo\n\rX 0.1 Y 0.2\n\rY 0.1000 X 0.2000 A 10.0\n\rX 0.1000 Y -0.9000 A 20.0\n\r");
            Assert.Contains("hello\n", Display);
            Assert.Equal(3, Plot.Series["posXY"].Points.Count);
            // x = 0.9 -> 1.125 -> 1.1; y = -0.9 -> -1.125 -> -1.1
            Assert.Equal(new[] { -0.4, 1.1, -1.1, 0.4 }, new[] { AxisX.Minimum, AxisX.Maximum, AxisY.Minimum, AxisY.Maximum });

            // zaznam rozdeleny mezi dve cteni se vykresli cely; radek s chybnym cislem se nevykresli
            device.Send(Encoding.ASCII.GetBytes("next\n\rX 0.2000 Y 0.3"));
            // Waiting for next makes sure the first half of the split record has been read before
            // its rest is sent.
            Wait(() => Display.Contains("next"));
            // 0.2O00 holds a letter O, so that record is not plotted, and the joined record brings
            // the count to four.
            Send("000 A 30.0\n\rX 0.1000 Y 0.2O00 A 40.0\n\r");
            Assert.Equal(4, Plot.Series["posXY"].Points.Count);
            // zavreni okna behem mereni necha prijata data v souboru behu
            window.Close();
            Assert.Contains("X 0.2000 Y 0.3000 A 30.0\n", File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "log")).Single()));
        }

        [Fact]
        public void Stop_SendsStoptAndSavesTheRunLogAndReportsAnExistingTarget()
        {
            Connect();
            Click("start");
            Command();
            Send("X 0.1000 Y 0.2000 A 10.0\n\rok\n\r");
            string target = Path.Combine(folder, "run.txt");
            // Yes answers the first dialog shown on stopping, and target is typed into the save
            // dialog that follows.
            Click("start", "Yes", target);
            Assert.Equal("stopt\r", Command());
            Assert.Equal("Start", Find<Button>("start").Text);
            Assert.Equal("X 0.1000 Y 0.2000 A 10.0\nok\n", File.ReadAllText(target));

            Click("start");
            Command();
            // Choosing the same file again raises two more dialogs, both answered OK; the later
            // one carries the save error caption, and the file keeps the first run's text.
            Click("start", "Yes", target, "OK", "OK");
            Assert.Equal("Chyba ulozeni", captions.Last());
            Assert.Equal("X 0.1000 Y 0.2000 A 10.0\nok\n", File.ReadAllText(target));
        }

        [Fact]
        public void Reset_SendsResetEndsTheRunAndRestoresDisplayAndPlot()
        {
            Connect();
            Click("start");
            Command();
            Send("X 0.9000 Y 0.9000 A 10.0\n\r");
            Click("Reset");
            Assert.Equal("reset\r", Command());
            Assert.Equal("Start", Find<Button>("start").Text);
            Assert.Equal("", Display);
            AssertInitialPlot();
        }

        [Fact]
        public void SavePlot_FromContextMenu_WritesPng()
        {
            string target = Path.Combine(folder, "plot.png");
            answers.Enqueue(target);
            // The menu click opens the save dialog modally, and the timer answers it with the
            // queued path, so the file exists once PerformClick returns.
            Plot.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Save").PerformClick();
            using (var image = Image.FromFile(target))
            {
                Assert.Equal(ImageFormat.Png.Guid, image.RawFormat.Guid);
                Assert.Equal(Plot.Size, image.Size);
            }
        }
    }
}
