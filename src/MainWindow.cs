/*
 * Shows a live XY track from a device that sends CR-terminated text records over TCP, and can log
 * those records to a file. The connect handler opens the socket and starts a 40 ms UI timer. Each
 * tick reads whatever bytes are waiting, splits them into lines, shows them, and, while a
 * measurement runs, writes them to the current file and plots the coordinates of lines that start
 * with X. Start toggles the measurement by sending start or stop commands and swapping the log
 * file. Reset clears the plot, axes and display.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Net.Sockets;
using System.Threading;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;


namespace XYform
{
    public partial class MainWindow : Form
    {


        /// <summary>
        /// Folder name, relative to the starting directory; the constructor moves the working
        /// directory into it.
        /// </summary>
        private string logs = "log";

        System.Windows.Forms.Timer Timer1 = new System.Windows.Forms.Timer();
        /// <summary>
        /// Initial log name, used once in the constructor; start_Click later replaces it with a
        /// timestamped name.
        /// </summary>
        string path = "log.txt";
        static Socket socket;




        /// <summary>
        /// The only series on the chart; Timer1_Tick appends plotted points to it and Reset_Click
        /// clears it by its name.
        /// </summary>
        Series seriesXY = new Series()
        {
            Name = "posXY",
            Color = System.Drawing.Color.Red,
            IsVisibleInLegend = false,
            IsXValueIndexed = false,
            ChartType = SeriesChartType.Line
        };


        /// <summary>
        /// Gates both file logging and plotting in Timer1_Tick; only start_Click sets it true,
        /// while stopping and Reset_Click set it false.
        /// </summary>
        private bool measurerun;
        private byte[] bytesReceived = new byte[256];
        private string dat2;
        private string dat;
        /// <summary>
        /// Holds the unfinished tail of the previous read, without its CR, until a later read
        /// completes it.
        /// </summary>
        private string rest = "";
        private int bytes = 0;
        private string[] pos;
        private string[] resultString;
        private float x = 0f;
        private float y = 0f;
        /// <summary>
        /// Disposed and replaced on each start; Reset, stop and window closing all dispose it.
        /// </summary>
        private StreamWriter file;



        ContextMenu cm_graph = new ContextMenu();




        public MainWindow()
        {
            InitializeComponent();
            this.Text = "Odometry";
            // Created once and static; connect_Click connects this same instance, and the Send
            // calls in the button handlers assume it is connected.
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            Timer1.Tick += new EventHandler(Timer1_Tick);
            // 40 ms between polls of the socket; as a Forms timer it ticks on the UI thread, so
            // the handler can touch the controls directly.
            Timer1.Interval = 40;

            // Stay disabled until a connection succeeds, because both handlers send on the socket.
            this.start.Enabled = false;
            this.Reset.Enabled = false;


            // Opened here in append mode before the working directory changes below, so log.txt
            // lands in the starting directory.
            this.file = new System.IO.StreamWriter(path, true);

            measurerun = false;
            //inicializace grafu
            this.graph_XY.Series.Clear();
            this.graph_XY.Series.Add(this.seriesXY);
            // The series starts with one empty point at index 0; Reset_Click restores exactly this
            // state after clearing.
            this.graph_XY.Series["posXY"].Points.Add();
            this.graph_XY.Series["posXY"].Points[0].IsEmpty = true;
            this.graph_XY.ChartAreas[0].AxisX.Maximum = 0.4;
            this.graph_XY.ChartAreas[0].AxisX.Minimum = -0.4;
            this.graph_XY.ChartAreas[0].AxisY.Minimum = -0.4;
            this.graph_XY.ChartAreas[0].AxisY.Maximum = 0.4;
            this.graph_XY.ChartAreas[0].AxisX.Crossing = 0.0;
            this.graph_XY.ChartAreas[0].AxisY.Crossing = 0.0;
            this.graph_XY.ChartAreas[0].AxisX.Interval = 0.1;
            this.graph_XY.ChartAreas[0].AxisY.Interval = 0.1;
            this.graph_XY.ChartAreas[0].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
            this.graph_XY.ChartAreas[0].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
            this.graph_XY.ChartAreas[0].AxisY.IsLabelAutoFit = true;
            this.graph_XY.ChartAreas[0].AxisX.IsLabelAutoFit = true;
            this.graph_XY.ChartAreas[0].AxisX.Title = " Y [m]";
            this.graph_XY.ChartAreas[0].AxisY.TextOrientation = System.Windows.Forms.DataVisualization.Charting.TextOrientation.Horizontal;
            this.graph_XY.ChartAreas[0].AxisY.Title = " X [m]";
            //vytvoreni kontextoveho menu v panelu grafu
            graph_XY.ContextMenu = cm_graph;
            // The chart's right-click menu offers a PNG export through SaveGraph_Click.
            cm_graph.MenuItems.Add("Save", new EventHandler(SaveGraph_Click));

            //ulozeni logu do slozky
            if (!Directory.Exists(logs))
            {
                Directory.CreateDirectory(logs);

            }

            // Later relative paths, such as the timestamped logs and the default folder of the
            // save dialogs, resolve inside the log folder.
            Directory.SetCurrentDirectory(Path.Combine(Directory.GetCurrentDirectory(), logs));




        }



        /// <summary>
        /// Polls the socket instead of reading asynchronously; at most 256 bytes are handled per
        /// tick, and any remainder waits for later ticks.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            // Receive would block the UI thread without waiting data, so reading only happens when
            // bytes are available.
            if (socket.Available > 0)
            {
                bytes = socket.Receive(bytesReceived, bytesReceived.Length, SocketFlags.None);
                dat = Encoding.ASCII.GetString(bytesReceived, 0, bytes);
                // NUL characters are removed before splitting so they never reach the display, the
                // file or the parser.
                dat2 = Regex.Replace(dat, @"\0", "");
                // The piece after the last CR is not complete yet: it waits for the next read,
                // so a record split between two reads is handled whole.
                pos = (rest + dat2).Split('\r');
                rest = pos[pos.Length - 1];
                // Drops the incomplete tail kept in rest, leaving only CR-terminated records to
                // process.
                Array.Resize(ref pos, pos.Length - 1);




                foreach (string line in pos)
                {

                    // The CR was removed by the split, so consecutive records are appended with no
                    // separator of their own.
                    this.display.AppendText(line);
                    //pokud je mereni zapsano
                    if (measurerun)
                    {

                        // Every received line is logged during a measurement, including those that
                        // are not plotted.
                        file.Write(line);   //zapsani prijatych dat do souboru  
                        // Only lines longer than 20 characters that start with X are parsed as
                        // positions.
                        if (line.Length > 20)
                        {

                            if (line[0] == 'X')
                            {
                                // Token 1 is read as X and token 3 as Y. Regex.Split keeps empty
                                // tokens, so a doubled space would shift these indices. A line
                                // without two numbers there is shown and logged, not plotted.
                                resultString = Regex.Split(line, @" ");
                                if (resultString.Length > 3
                                    && float.TryParse(resultString[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x)
                                    && float.TryParse(resultString[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y))
                                {

                                    //nastaveni osy na display
                                    if (x > graph_XY.ChartAreas[0].AxisX.Maximum) { graph_XY.ChartAreas[0].AxisX.Maximum = Math.Round(x + 0.25 * x, 1); };
                                    // An axis limit is pushed 25 % past a new extreme and rounded
                                    // to one decimal: x = 0.8 sets the maximum to 1.0, and x =
                                    // -0.8 sets the minimum to -1.0. Limits only widen until
                                    // Reset_Click.
                                    if (x < graph_XY.ChartAreas[0].AxisX.Minimum) { graph_XY.ChartAreas[0].AxisX.Minimum = Math.Round(x + 0.25 * x, 1); };
                                    if (y > graph_XY.ChartAreas[0].AxisY.Maximum) { graph_XY.ChartAreas[0].AxisY.Maximum = Math.Round(y + 0.25 * y, 1); };
                                    if (y < graph_XY.ChartAreas[0].AxisY.Minimum) { graph_XY.ChartAreas[0].AxisY.Minimum = Math.Round(y + 0.25 * y, 1); };

                                    // zapsani souradnic do grafu
                                    this.seriesXY.Points.AddXY(x, y);
                                }


                            }

                        }
                    }

                }
            }
        }
        /// <summary>
        /// Exports the chart as it currently looks to a PNG chosen by the user.
        /// </summary>
        private void SaveGraph_Click(object sender, EventArgs e)
        {
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "PNG (*.png)|*.png";
            save.FilterIndex = 2;
            save.RestoreDirectory = true;
            save.InitialDirectory = Directory.GetCurrentDirectory();
            if (save.ShowDialog() == DialogResult.OK)
            {
                //zapsani screenshotu do souboru
                this.graph_XY.SaveImage(save.FileName, ChartImageFormat.Png);

            }

        }

        /// <summary>
        /// Port 9876 is fixed, while the address comes from the DeviceAddress setting; a failure
        /// only shows the error and leaves Start and Reset disabled.
        /// </summary>
        private void connect_Click(object sender, EventArgs e)
        {

            try
            {

                socket.Connect(IPAddress.Parse(Properties.Settings.Default.DeviceAddress), 9876);

                this.display.Text = "Pripojeno!";
                this.display.Text += Environment.NewLine;
                Timer1.Start();
                this.start.Enabled = true;
                this.Reset.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Chyba site", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Toggles the measurement. Starting opens a new log, and stopping closes it and offers a
        /// copy of it.
        /// </summary>
        private void start_Click(object sender, EventArgs e)
        {

            if (!measurerun)
            {
                //poslani prikazu START
                byte[] sendback = Encoding.ASCII.GetBytes("start" + '\r');
                socket.Send(sendback);


                // Minute resolution, so two starts within the same minute append to the same file.
                path = DateTime.Now.ToString("HH-mm_dd-MM-yyyy", CultureInfo.InvariantCulture);
                path += ".txt";
                // Closes the previous writer before replacing it, so its buffered text is flushed.
                file.Dispose();
                file = new StreamWriter(path, true); // zapsani prichozich dat do souboru
                measurerun = true;

                this.start.Text = "Stop";

            }
            else
            {
                //poslani prikazu STOP
                byte[] sendback = Encoding.ASCII.GetBytes("stopt" + '\r');
                socket.Send(sendback);
                SaveFileDialog save = new SaveFileDialog();
                save.Filter = "txt (*.txt)|*.txt";
                save.FilterIndex = 2;
                save.RestoreDirectory = true;
                save.InitialDirectory = Directory.GetCurrentDirectory();

                // Disposing before the copy flushes the log, so File.Copy sees the complete
                // contents.
                file.Dispose();

                measurerun = false;
                DialogResult result1 = MessageBox.Show("Save", "Save", MessageBoxButtons.YesNo);



                if (result1 == DialogResult.Yes)
                {

                    if (save.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Copies without overwriting; an existing target or another IO error
                            // is reported by the catch below.
                            File.Copy(path, save.FileName);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "Chyba ulozeni", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }


                this.start.Text = "Start";

            }

        }

        /// <summary>
        /// Sends reset to the device and returns the window to its post-connect state: no
        /// measurement, an empty display and the default ±0.4 axes.
        /// </summary>
        private void Reset_Click(object sender, EventArgs e)
        {

            this.graph_XY.Series["posXY"].Points.Clear();
            byte[] sendback = Encoding.ASCII.GetBytes("reset" + '\r');
            socket.Send(sendback);

            measurerun = false;
            // Closes any open log; a later start disposes it again before opening a new one.
            file.Dispose();
            this.start.Text = "Start";
            this.display.Clear();
            this.graph_XY.ChartAreas[0].AxisX.Maximum = 0.4;
            this.graph_XY.ChartAreas[0].AxisX.Minimum = -0.4;
            this.graph_XY.ChartAreas[0].AxisY.Minimum = -0.4;
            this.graph_XY.ChartAreas[0].AxisY.Maximum = 0.4;
            this.graph_XY.Series["posXY"].Points.Add();
            this.graph_XY.Series["posXY"].Points[0].IsEmpty = true;


        }
    }
}
