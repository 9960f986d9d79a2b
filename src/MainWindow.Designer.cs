namespace XYform
{
    partial class MainWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                //uzavreni souboru mereni a socketu pri zavreni okna
                Timer1.Stop();
                file.Dispose();
                socket.Close();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            this.start = new System.Windows.Forms.Button();
            this.connect = new System.Windows.Forms.Button();
            this.display = new System.Windows.Forms.TextBox();
            this.Reset = new System.Windows.Forms.Button();
            this.graph_XY = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.Control = new System.Windows.Forms.GroupBox();
            this.Graph = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.graph_XY)).BeginInit();
            this.Control.SuspendLayout();
            this.Graph.SuspendLayout();
            this.SuspendLayout();
            // 
            // start
            // 
            this.start.Location = new System.Drawing.Point(108, 19);
            this.start.MaximumSize = new System.Drawing.Size(96, 24);
            this.start.MinimumSize = new System.Drawing.Size(96, 24);
            this.start.Name = "start";
            this.start.Size = new System.Drawing.Size(96, 24);
            this.start.TabIndex = 0;
            this.start.Text = "Start";
            this.start.UseVisualStyleBackColor = true;
            this.start.Click += new System.EventHandler(this.start_Click);
            // 
            // connect
            // 
            this.connect.Location = new System.Drawing.Point(6, 19);
            this.connect.MaximumSize = new System.Drawing.Size(96, 24);
            this.connect.MinimumSize = new System.Drawing.Size(96, 24);
            this.connect.Name = "connect";
            this.connect.Size = new System.Drawing.Size(96, 24);
            this.connect.TabIndex = 1;
            this.connect.Text = "Connect";
            this.connect.UseVisualStyleBackColor = true;
            this.connect.Click += new System.EventHandler(this.connect_Click);
            // 
            // display
            // 
            this.display.Location = new System.Drawing.Point(6, 49);
            this.display.MaximumSize = new System.Drawing.Size(300, 4);
            this.display.MinimumSize = new System.Drawing.Size(300, 545);
            this.display.Multiline = true;
            this.display.Name = "display";
            this.display.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.display.Size = new System.Drawing.Size(300, 545);
            this.display.TabIndex = 2;
            // 
            // Reset
            // 
            this.Reset.Location = new System.Drawing.Point(210, 19);
            this.Reset.MaximumSize = new System.Drawing.Size(96, 24);
            this.Reset.MinimumSize = new System.Drawing.Size(96, 24);
            this.Reset.Name = "Reset";
            this.Reset.Size = new System.Drawing.Size(96, 24);
            this.Reset.TabIndex = 3;
            this.Reset.Text = "Reset";
            this.Reset.UseVisualStyleBackColor = true;
            this.Reset.Click += new System.EventHandler(this.Reset_Click);
            // 
            // graph_XY
            // 
            chartArea1.AxisX.TitleForeColor = System.Drawing.Color.DarkRed;
            chartArea1.Name = "ChartArea1";
            this.graph_XY.ChartAreas.Add(chartArea1);
            this.graph_XY.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.Name = "Legend1";
            this.graph_XY.Legends.Add(legend1);
            this.graph_XY.Location = new System.Drawing.Point(3, 16);
            this.graph_XY.MinimumSize = new System.Drawing.Size(570, 570);
            this.graph_XY.Name = "graph_XY";
            this.graph_XY.Size = new System.Drawing.Size(615, 590);
            this.graph_XY.TabIndex = 4;
            this.graph_XY.Text = "XY";
            // 
            // Control
            // 
            this.Control.Controls.Add(this.Reset);
            this.Control.Controls.Add(this.display);
            this.Control.Controls.Add(this.connect);
            this.Control.Controls.Add(this.start);
            this.Control.Dock = System.Windows.Forms.DockStyle.Left;
            this.Control.Location = new System.Drawing.Point(0, 0);
            this.Control.MaximumSize = new System.Drawing.Size(312, 0);
            this.Control.MinimumSize = new System.Drawing.Size(312, 600);
            this.Control.Name = "Control";
            this.Control.Size = new System.Drawing.Size(312, 609);
            this.Control.TabIndex = 5;
            this.Control.TabStop = false;
            // 
            // Graph
            // 
            this.Graph.Controls.Add(this.graph_XY);
            this.Graph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Graph.Location = new System.Drawing.Point(312, 0);
            this.Graph.MinimumSize = new System.Drawing.Size(600, 600);
            this.Graph.Name = "Graph";
            this.Graph.Size = new System.Drawing.Size(621, 609);
            this.Graph.TabIndex = 6;
            this.Graph.TabStop = false;
            this.Graph.Text = "Position XY";
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(933, 609);
            this.Controls.Add(this.Graph);
            this.Controls.Add(this.Control);
            this.MinimumSize = new System.Drawing.Size(916, 631);
            this.Name = "MainWindow";
            this.Text = "Form1";
            ((System.ComponentModel.ISupportInitialize)(this.graph_XY)).EndInit();
            this.Control.ResumeLayout(false);
            this.Control.PerformLayout();
            this.Graph.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button start;
        private System.Windows.Forms.Button connect;
        private System.Windows.Forms.TextBox display;
        private System.Windows.Forms.Button Reset;
        private System.Windows.Forms.DataVisualization.Charting.Chart graph_XY;
        private System.Windows.Forms.GroupBox Control;
        private System.Windows.Forms.GroupBox Graph;
    }
}
