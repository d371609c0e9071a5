using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace M4.User_Controls
{
    /// <summary>
    /// Evolves the two periods of a moving-average crossover rule on a contract's 1-minute bars with
    /// a genetic algorithm (tournament selection, crossover, mutation, the best kept), scoring
    /// each rule by its back-test return, and lists the best rule of each generation.
    /// </summary>
    public class ctlGeneticProgramming : UserControl
    {
        private readonly DDFDataManager m_ctlData;
        private TextBox txtExchange;
        private TextBox txtSymbol;
        private NumericUpDown numPopulation;
        private NumericUpDown numGenerations;
        private Button btnRun;
        private Label lblResult;
        private DataGridView dgvGenerations;

        public ctlGeneticProgramming()
        {
            InitializeComponent();
        }

        /// <summary>Starts on the contract selected in the market watch, if any.</summary>
        public ctlGeneticProgramming(frmMain main, DDFDataManager ctlData) : this()
        {
            m_ctlData = ctlData;
            txtExchange.Text = m_ctlData.GetSelectedExchangeFromGrid();
            txtSymbol.Text = m_ctlData.GetSelectedTrdSymbolFromGrid();
        }

        /// <summary>
        /// Runs the algorithm; returns per generation the best (fast, slow) pair and its return in
        /// percent. Fast periods range over 2..50, slow ones over fast+1..200.
        /// </summary>
        internal static List<Tuple<int, int, double>> Evolve(List<DataManager.BarData> bars, int population, int generations, Random random)
        {
            // Back-test return per rule, so rules met again in sorting, tournaments or later
            // generations are not tested again.
            Dictionary<int, double> scores = new Dictionary<int, double>();
            Func<int[], double> fitness = rule =>
            {
                // Unique while slow stays below 1000 (at most 200 here); e.g. (10, 30) gives
                // 10030.
                int key = rule[0] * 1000 + rule[1];
                if (!scores.ContainsKey(key))
                    scores[key] = ctlBacktest.ReturnPercent(ctlBacktest.RunCrossover(bars, rule[0], rule[1]));
                return scores[key];
            };
            Func<int, int, int[]> make = (fast, slow) =>
            {
                // Fast is clamped to 2..50 and slow to fast+1..200, e.g. (60, 40) becomes (50,
                // 51).
                fast = Math.Max(2, Math.Min(50, fast));
                return new[] { fast, Math.Max(fast + 1, Math.Min(200, slow)) };
            };
            // Next excludes its upper bound: fast starts in 2..50, slow in 3..200.
            List<int[]> rules = Enumerable.Range(0, population).Select(i => make(random.Next(2, 51), random.Next(3, 201))).ToList();
            List<Tuple<int, int, double>> best = new List<Tuple<int, int, double>>();
            for (int generation = 0; generation < generations; generation++)
            {
                rules = rules.OrderByDescending(fitness).ToList();
                best.Add(Tuple.Create(rules[0][0], rules[0][1], fitness(rules[0])));
                // The best rule passes on unchanged; with cached scores the best return never
                // falls from one generation to the next.
                List<int[]> next = new List<int[]> { rules[0] };
                while (next.Count < population)
                {
                    int[] mother = Tournament(rules, fitness, random);
                    int[] father = Tournament(rules, fitness, random);
                    // Each period comes from either parent with even odds.
                    int fast = random.Next(2) == 0 ? mother[0] : father[0];
                    int slow = random.Next(2) == 0 ? mother[1] : father[1];
                    // Each period mutates with 20 % odds, fast by -5..5 and slow by -20..20; make
                    // clamps the result.
                    if (random.NextDouble() < 0.2)
                        fast += random.Next(-5, 6);
                    if (random.NextDouble() < 0.2)
                        slow += random.Next(-20, 21);
                    next.Add(make(fast, slow));
                }
                rules = next;
            }
            return best;
        }

        private static int[] Tournament(List<int[]> rules, Func<int[], double> fitness, Random random)
        {
            int[] a = rules[random.Next(rules.Count)];
            int[] b = rules[random.Next(rules.Count)];
            // Ties go to the first pick; both picks may be the same rule.
            return fitness(a) >= fitness(b) ? a : b;
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            dgvGenerations.Rows.Clear();
            if (txtSymbol.Text.Trim() == "")
            {
                MessageBox.Show("Please enter a symbol.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            List<DataManager.BarData> bars = ctlBacktest.LoadBars(m_ctlData, txtExchange.Text.Trim(), txtSymbol.Text.Trim());
            if (bars.Count == 0)
            {
                lblResult.Text = "No data for " + txtSymbol.Text.Trim();
                return;
            }
            Cursor = Cursors.WaitCursor;
            // Runs on the UI thread, so the window does not respond until every generation is
            // done.
            List<Tuple<int, int, double>> best = Evolve(bars, (int)numPopulation.Value, (int)numGenerations.Value, new Random());
            Cursor = Cursors.Default;
            for (int i = 0; i < best.Count; i++)
                dgvGenerations.Rows.Add(i + 1, best[i].Item1, best[i].Item2, best[i].Item3.ToString("0.00"));
            // numGenerations has a minimum of 1, so best is never empty here.
            Tuple<int, int, double> last = best[best.Count - 1];
            lblResult.Text = string.Format("Best rule: buy when SMA({0}) crosses above SMA({1}), return {2:0.00} % on {3} bars", last.Item1, last.Item2, last.Item3, bars.Count);
        }

        private void InitializeComponent()
        {
            txtExchange = new TextBox();
            txtSymbol = new TextBox();
            numPopulation = new NumericUpDown();
            numGenerations = new NumericUpDown();
            btnRun = new Button();
            lblResult = new Label();
            dgvGenerations = new DataGridView();
            Panel pnlTop = new Panel();
            ((System.ComponentModel.ISupportInitialize)dgvGenerations).BeginInit();
            SuspendLayout();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 64;
            txtExchange.Name = "txtExchange";
            txtExchange.CharacterCasing = CharacterCasing.Upper;
            txtExchange.SetBounds(4, 7, 50, 23);
            txtSymbol.Name = "txtSymbol";
            txtSymbol.CharacterCasing = CharacterCasing.Upper;
            txtSymbol.SetBounds(60, 7, 160, 23);
            pnlTop.Controls.Add(new Label { Text = "Population", Location = new Point(228, 10), AutoSize = true });
            numPopulation.Name = "numPopulation";
            numPopulation.Minimum = 2;
            numPopulation.Maximum = 500;
            numPopulation.Value = 20;
            numPopulation.SetBounds(300, 7, 55, 23);
            pnlTop.Controls.Add(new Label { Text = "Generations", Location = new Point(362, 10), AutoSize = true });
            numGenerations.Name = "numGenerations";
            numGenerations.Minimum = 1;
            numGenerations.Maximum = 500;
            numGenerations.Value = 15;
            numGenerations.SetBounds(440, 7, 55, 23);
            btnRun.Name = "btnRun";
            btnRun.Text = "Run";
            btnRun.SetBounds(502, 6, 75, 24);
            btnRun.Click += btnRun_Click;
            lblResult.Name = "lblResult";
            lblResult.SetBounds(4, 38, 700, 20);
            pnlTop.Controls.AddRange(new Control[] { txtExchange, txtSymbol, numPopulation, numGenerations, btnRun, lblResult });
            dgvGenerations.Name = "dgvGenerations";
            dgvGenerations.Dock = DockStyle.Fill;
            dgvGenerations.AllowUserToAddRows = false;
            dgvGenerations.ReadOnly = true;
            dgvGenerations.RowHeadersVisible = false;
            dgvGenerations.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvGenerations.Columns.Add("Generation", "Generation");
            dgvGenerations.Columns.Add("Fast", "Fast SMA");
            dgvGenerations.Columns.Add("Slow", "Slow SMA");
            dgvGenerations.Columns.Add("Return", "Return %");
            Controls.Add(dgvGenerations);
            Controls.Add(pnlTop);
            Name = "ctlGeneticProgramming";
            Size = new Size(720, 400);
            ((System.ComponentModel.ISupportInitialize)dgvGenerations).EndInit();
            ResumeLayout(false);
        }
    }
}
