using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace M4.Forms
{
    /// <summary>
    /// Trains a small neural network (5 inputs, 4 hidden, 1 output) on the active chart's bars:
    /// from the last five bar returns it learns whether the next bar closes higher, then reports
    /// its accuracy on the bars it learned from and on the later bars it did not see, and its
    /// forecast for the next bar.
    /// </summary>
    public class frmNN : Form
    {
        private const int Inputs = 5;
        private const int Hidden = 4;
        private Label lblChart;
        private NumericUpDown numEpochs;
        private Button btnTrain;
        private TextBox txtResult;
        private readonly string m_Exchange;
        private readonly string m_Symbol;
        private readonly DataManager.Periodicity m_Periodicity;
        private readonly int m_BarSize;

        public frmNN()
        {
            InitializeComponent();
            if (new FileInfo(Global.IconPath).Exists)
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            frmMain main = frmMain.GInstance;
            if (main == null || main.m_ActiveChart == null || main.m_ActiveChart._contract == null)
            {
                lblChart.Text = "Open a chart first.";
                btnTrain.Enabled = false;
                return;
            }
            m_Exchange = main.m_ActiveChart._contract.Exchange;
            m_Symbol = main.m_ActiveChart._contract.StrTrdSymbol;
            m_Periodicity = main.m_ActiveChart.m_Periodicity;
            m_BarSize = main.m_ActiveChart.m_BarSize;
            lblChart.Text = main.m_ctlData.GetChartTitle(m_Exchange, m_Symbol, m_Periodicity, m_BarSize);
        }

        private void btnTrain_Click(object sender, EventArgs e)
        {
            List<DataManager.BarData> bars = frmMain.GInstance.m_ctlData.GetHistory(m_Exchange, m_Symbol, m_Periodicity, m_BarSize, 500);
            txtResult.Text = Train(bars, (int)numEpochs.Value);
        }

        /// <summary>
        /// Builds the samples (returns scaled by their standard deviation), trains on the first
        /// 80 % with stochastic gradient descent and tests on the rest.
        /// </summary>
        internal static string Train(List<DataManager.BarData> bars, int epochs)
        {
            if (bars == null || bars.Count < Inputs + 12)
                return "Not enough bars to train on.";
            double[] returns = new double[bars.Count - 1];
            double sumSq = 0;
            for (int i = 1; i < bars.Count; i++)
            {
                returns[i - 1] = bars[i].ClosePrice / bars[i - 1].ClosePrice - 1;
                sumSq += returns[i - 1] * returns[i - 1];
            }
            double scale = Math.Sqrt(sumSq / returns.Length);
            if (scale == 0)
                scale = 1;
            List<double[]> x = new List<double[]>();
            List<double> y = new List<double>();
            for (int i = Inputs; i < returns.Length; i++)
            {
                double[] sample = new double[Inputs];
                for (int k = 0; k < Inputs; k++)
                    sample[k] = returns[i - Inputs + k] / scale;
                x.Add(sample);
                y.Add(returns[i] > 0 ? 1 : 0);
            }
            int trainCount = x.Count * 4 / 5;
            Random random = new Random(1);
            double[,] w1 = new double[Hidden, Inputs + 1];
            double[] w2 = new double[Hidden + 1];
            for (int h = 0; h < Hidden; h++)
            {
                for (int k = 0; k <= Inputs; k++)
                    w1[h, k] = random.NextDouble() - 0.5;
                w2[h] = random.NextDouble() - 0.5;
            }
            double[] hidden = new double[Hidden];
            const double rate = 0.05;
            for (int epoch = 0; epoch < epochs; epoch++)
            {
                for (int n = 0; n < trainCount; n++)
                {
                    double error = Forward(x[n], w1, w2, hidden) - y[n];
                    for (int h = 0; h < Hidden; h++)
                    {
                        double gradHidden = error * w2[h] * (1 - hidden[h] * hidden[h]);
                        w2[h] -= rate * error * hidden[h];
                        for (int k = 0; k < Inputs; k++)
                            w1[h, k] -= rate * gradHidden * x[n][k];
                        w1[h, Inputs] -= rate * gradHidden;
                    }
                    w2[Hidden] -= rate * error;
                }
            }
            int trainHits = 0, testHits = 0;
            for (int n = 0; n < x.Count; n++)
            {
                bool hit = (Forward(x[n], w1, w2, hidden) >= 0.5) == (y[n] == 1);
                if (hit && n < trainCount)
                    trainHits++;
                else if (hit)
                    testHits++;
            }
            double[] next = new double[Inputs];
            for (int k = 0; k < Inputs; k++)
                next[k] = returns[returns.Length - Inputs + k] / scale;
            double up = Forward(next, w1, w2, hidden);
            StringBuilder report = new StringBuilder();
            report.AppendLine("Bars: " + bars.Count + ", samples: " + x.Count + ", epochs: " + epochs);
            report.AppendLine(string.Format("Accuracy on {0} training samples: {1:0.0} %", trainCount, 100.0 * trainHits / trainCount));
            report.AppendLine(string.Format("Accuracy on {0} test samples: {1:0.0} %", x.Count - trainCount, 100.0 * testHits / (x.Count - trainCount)));
            report.AppendLine(string.Format("Next bar: {0} (probability of a higher close {1:0.0} %)", up >= 0.5 ? "Up" : "Down", up * 100));
            return report.ToString();
        }

        /// <summary>tanh hidden layer, logistic output; the last weight of each row is the bias.</summary>
        private static double Forward(double[] input, double[,] w1, double[] w2, double[] hidden)
        {
            double output = w2[Hidden];
            for (int h = 0; h < Hidden; h++)
            {
                double sum = w1[h, Inputs];
                for (int k = 0; k < Inputs; k++)
                    sum += w1[h, k] * input[k];
                hidden[h] = Math.Tanh(sum);
                output += w2[h] * hidden[h];
            }
            return 1 / (1 + Math.Exp(-output));
        }

        private void InitializeComponent()
        {
            lblChart = new Label();
            numEpochs = new NumericUpDown();
            btnTrain = new Button();
            txtResult = new TextBox();
            SuspendLayout();
            lblChart.Name = "lblChart";
            lblChart.SetBounds(12, 14, 220, 20);
            Controls.Add(new Label { Text = "Epochs", Location = new Point(240, 14), AutoSize = true });
            numEpochs.Name = "numEpochs";
            numEpochs.Minimum = 1;
            numEpochs.Maximum = 5000;
            numEpochs.Value = 200;
            numEpochs.SetBounds(292, 11, 60, 23);
            btnTrain.Name = "btnTrain";
            btnTrain.Text = "Train";
            btnTrain.SetBounds(360, 10, 75, 24);
            btnTrain.Click += btnTrain_Click;
            txtResult.Name = "txtResult";
            txtResult.Multiline = true;
            txtResult.ReadOnly = true;
            txtResult.SetBounds(12, 44, 423, 110);
            Controls.AddRange(new Control[] { lblChart, numEpochs, btnTrain, txtResult });
            ClientSize = new Size(447, 166);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmNN";
            Text = "Neural Network";
            ResumeLayout(false);
        }
    }
}
