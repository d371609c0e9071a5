/*
 * Holds a named trading plan whose buy and sell scripts decide whether a signal fires at a given
 * bar. The Name and Description setters enforce length limits, and ParseMessage turns the alert
 * text into a buy- or sell-specific string. IsSignal compiles the chosen script with the nested
 * ScriptParser and evaluates it at one bar index. The parser is recursive descent: each grammar
 * level returns a closure over the bar list, so compiling happens once per IsSignal call and
 * evaluation only walks the closure tree. Script syntax errors surface as
 * ExpertAdvisorFormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace M4
{
	internal class ExpertAdvisorFormatException : System.Exception
	{
		public ExpertAdvisorFormatException(string message)
			: base(message)
		{
		}

	}

	/// <summary>
	/// Expert Advisor class encapsulating settings. An expert advisor is a programatic trading plan
	/// that will influence if signals are generated
	/// </summary>
	[Serializable]
	public class ExpertAdvisor
	{
		private string _name;
		public ExpertAdvisor()
		{
		}

		public ExpertAdvisor(string name, string description, string buyScript, string sellScript, string message, string license, bool isPublic)
		{
			Name = name;
			Description = description;
			BuyScript = buyScript;
			SellScript = sellScript;
			Message = message;
			License = license;
			IsPublic = isPublic;
		}

		string _description;     
				/// <summary>Name of the Expert Advisor</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (value.Length > 200)
					throw new ExpertAdvisorFormatException("Maximum name length is 200 characters");
				_name = value;
			}
		}
		/// <summary>Description of the Expert Advsior</summary>
		public string Description
		{
			get { return _description; }
			set
			{
				// A null value fails on Length before the limit check, so callers must pass a
				// string; ExpertAdvisorIO substitutes an empty description for null.
				if (value.Length > 1000)
					throw new ExpertAdvisorFormatException("Maximum description length is 1000 characters");
				_description = value;
			}
		}
		/// <summary>Script to run to determin if buy signal should be generated</summary>
		public string BuyScript { get; set; }
		/// <summary>Script to run to determin if sell signal should be generated</summary>
		public string SellScript { get; set; }
		/// <summary>Message to be written in signal alert pop up</summary>
		public string Message { get; set; }
		/// <summary>License the EA can be shared with</summary>
		public string License { get; set; }
		/// <summary>Is the Expert Advisor to be shared with all users</summary>
		public bool IsPublic { get; set; }

		public bool Loaded { get; set; }

		/// <summary>
		/// Prefixes the side name and expands each [buy|sell] group to its half for that side. A
		/// group without a bar, or with the bar first, just loses its brackets. Example: Message
		/// "Go [long|short] now" with Sell gives "Sell : Go short now". Each pass removes one
		/// bracket pair, so the loop ends, and an unmatched "[" stops it with the rest left as is.
		/// </summary>
		public string ParseMessage(BuyOrSell buySell)
		{
			string ret = buySell + " : " + Message;
			while (true)
			{
				int idx1 = ret.IndexOf("[");
				if (idx1 < 0)
					break;
				int idx2 = ret.IndexOf("]", idx1 + 1);
				if (idx2 < 0)
					break;
				string txt = ret.Substring(idx1 + 1, idx2 - idx1 - 1);
				int idx3 = txt.IndexOf("|");
				if (idx3 > 0)
				{
					if (buySell == BuyOrSell.Buy)
						txt = txt.Substring(0, idx3);
					if (buySell == BuyOrSell.Sell)
						txt = txt.Substring(idx3 + 1);
				}
				ret = ret.Substring(0, idx1) + txt + ret.Substring(idx2 + 1);
			}
			return ret;
		}
		public enum BuyOrSell { Buy, Sell };

		/// <summary>
		/// True when the buy (or sell) script holds at bar <paramref name="index"/>. A script is an
		/// expression over OPEN, HIGH, LOW, CLOSE, VOLUME and numbers with + - * /, comparisons
		/// (&gt; &lt; &gt;= &lt;= = &lt;&gt;), AND, OR, NOT and the functions SMA(x,n), EMA(x,n), MAX(x,n),
		/// MIN(x,n), REF(x,n), RSI(x,n), CROSSOVER(a,b), CROSSUNDER(a,b). An empty script never holds.
		/// </summary>
		public bool IsSignal(BuyOrSell buySell, IList<DataManager.BarData> bars, int index)
		{
			string script = buySell == BuyOrSell.Buy ? BuyScript : SellScript;
			// A blank script or an index outside the bars yields false before any parsing; a
			// malformed script still throws from Parse.
			if (string.IsNullOrWhiteSpace(script) || bars == null || index < 0 || index >= bars.Count)
				return false;
			double value = new ScriptParser(script, bars).Parse()(index);
			// Any nonzero, non-NaN result counts as true, so a bare CLOSE fires whenever the close
			// is not zero. NaN from too few bars means no signal.
			return !double.IsNaN(value) && value != 0;
		}

		/// <summary>Compiles a script into a function of the bar index; NaN where bars are too few.</summary>
		private class ScriptParser
		{
			private readonly IList<DataManager.BarData> _bars;
			private readonly List<string> _tokens = new List<string>();
			private int _pos;

			public ScriptParser(string script, IList<DataManager.BarData> bars)
			{
				_bars = bars;
				// Upper-casing makes keywords and field names case-insensitive. The two-character
				// operators come before the catch-all \S so that >= stays one token. A negative
				// number splits into - and its digits, which Unary handles.
				foreach (Match m in Regex.Matches(script.ToUpperInvariant(), @"\d+(\.\d+)?|[A-Z_][A-Z0-9_]*|>=|<=|<>|!=|==|&&|\|\||\S"))
					_tokens.Add(m.Value);
			}

			public Func<int, double> Parse()
			{
				Func<int, double> f = Or();
				// Leftover tokens mean the grammar stopped early. For example, "CLOSE > OPEN >
				// LOW" stops after one comparison and throws on the second >.
				if (_pos < _tokens.Count)
					throw new ExpertAdvisorFormatException("Unexpected '" + _tokens[_pos] + "' in script");
				return f;
			}

			/// <summary>
			/// Returns an empty string past the end. That matches no operator and lets Primary
			/// detect the end of the script.
			/// </summary>
			private string Peek { get { return _pos < _tokens.Count ? _tokens[_pos] : ""; } }

			private bool Take(params string[] tokens)
			{
				if (Array.IndexOf(tokens, Peek) < 0)
					return false;
				_pos++;
				return true;
			}

			private void Expect(string token)
			{
				if (!Take(token))
					throw new ExpertAdvisorFormatException("'" + token + "' expected in script");
			}

			private static double B(bool b) { return b ? 1 : 0; }

			/// <summary>
			/// NaN counts as false, so the logical operators treat missing data as a failed
			/// condition.
			/// </summary>
			private static bool T(double v) { return !double.IsNaN(v) && v != 0; }

			private Func<int, double> Or()
			{
				Func<int, double> l = And();
				while (Take("OR", "||"))
				{
					// The left side is copied to a before l is reassigned. A lambda capturing l
					// itself would call itself and recurse without end.
					Func<int, double> a = l, r = And();
					l = i => B(T(a(i)) || T(r(i)));
				}
				return l;
			}

			private Func<int, double> And()
			{
				Func<int, double> l = Not();
				while (Take("AND", "&&"))
				{
					Func<int, double> a = l, r = Not();
					l = i => B(T(a(i)) && T(r(i)));
				}
				return l;
			}

			private Func<int, double> Not()
			{
				// NOT binds looser than comparison, so NOT CLOSE > OPEN negates the whole
				// comparison.
				if (!Take("NOT", "!"))
					return Compare();
				Func<int, double> f = Not();
				return i => B(!T(f(i)));
			}

			private Func<int, double> Compare()
			{
				Func<int, double> l = Sum();
				string op = Peek;
				// Only one comparison is parsed at this level; a second operator is left for Parse
				// to reject.
				if (!Take(">", "<", ">=", "<=", "=", "==", "<>", "!="))
					return l;
				Func<int, double> r = Sum();
				switch (op)
				{
					case ">": return i => B(l(i) > r(i));
					case "<": return i => B(l(i) < r(i));
					case ">=": return i => B(l(i) >= r(i));
					case "<=": return i => B(l(i) <= r(i));
					case "=":
					// Equality uses a 1e-9 tolerance. A NaN operand makes both = and <> yield 0.
					case "==": return i => B(Math.Abs(l(i) - r(i)) < 1e-9);
					default: return i => B(Math.Abs(l(i) - r(i)) >= 1e-9);
				}
			}

			private Func<int, double> Sum()
			{
				Func<int, double> l = Term();
				// op is read before Take advances, so it holds the operator just consumed. The
				// chain builds left-associatively, so 10 - 3 - 2 gives 5.
				for (string op = Peek; Take("+", "-"); op = Peek)
				{
					Func<int, double> a = l, r = Term();
					l = op == "+" ? (Func<int, double>)(i => a(i) + r(i)) : i => a(i) - r(i);
				}
				return l;
			}

			private Func<int, double> Term()
			{
				Func<int, double> l = Unary();
				for (string op = Peek; Take("*", "/"); op = Peek)
				{
					Func<int, double> a = l, r = Unary();
					l = op == "*" ? (Func<int, double>)(i => a(i) * r(i)) : i => a(i) / r(i);
				}
				return l;
			}

			private Func<int, double> Unary()
			{
				if (!Take("-"))
					return Primary();
				Func<int, double> f = Unary();
				return i => -f(i);
			}

			private Func<int, double> Primary()
			{
				string t = Peek;
				double number;
				if (t == "")
					throw new ExpertAdvisorFormatException("Unexpected end of script");
				// The token is consumed before it is classified, so for a function name
				// Expect("(") checks the token that follows it.
				_pos++;
				if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					return i => number;
				if (t == "(")
				{
					Func<int, double> f = Or();
					Expect(")");
					return f;
				}
				switch (t)
				{
					// Bar fields are NaN outside the bar list, which is how REF and CROSSOVER see
					// missing history; for example, REF(CLOSE,1) at bar 0 reads bar -1.
					case "OPEN": return i => Bar(i) == null ? double.NaN : Bar(i).OpenPrice;
					case "HIGH": return i => Bar(i) == null ? double.NaN : Bar(i).HighPrice;
					case "LOW": return i => Bar(i) == null ? double.NaN : Bar(i).LowPrice;
					case "CLOSE": return i => Bar(i) == null ? double.NaN : Bar(i).ClosePrice;
					case "VOLUME": return i => Bar(i) == null ? double.NaN : Bar(i).Volume;
				}
				// Any other identifier is treated as a two-argument function. Function resolves
				// the name while parsing, so an unknown name fails before any evaluation.
				Expect("(");
				Func<int, double> x = Or();
				Expect(",");
				Func<int, double> y = Or();
				Expect(")");
				return Function(t, x, y);
			}

			private DataManager.BarData Bar(int i)
			{
				return i >= 0 && i < _bars.Count ? _bars[i] : null;
			}

			/// <summary>
			/// The second argument is evaluated at bar i and truncated to int, so REF(CLOSE,2.9)
			/// looks back two bars.
			/// </summary>
			private static Func<int, double> Function(string name, Func<int, double> x, Func<int, double> n)
			{
				switch (name)
				{
					case "SMA":
						return i => Window(x, n, i, (v, c) => v.Sum() / c);
					case "MAX":
						return i => Window(x, n, i, (v, c) => v.Max());
					case "MIN":
						return i => Window(x, n, i, (v, c) => v.Min());
					case "REF":
						return i => x(i - (int)n(i));
					case "EMA":
						return i =>
						{
							int len = (int)n(i);
							if (len < 1 || i < len - 1)
								return double.NaN;
							// The smoothing factor is 2/(len+1), which is 0.5 for len 3. The
							// average is seeded from the first non-NaN value and updated over
							// every bar from 0 to i, so closes 10 then 20 give 15. Each call
							// rescans the whole history.
							double k = 2.0 / (len + 1), e = double.NaN;
							for (int j = 0; j <= i; j++)
							{
								double v = x(j);
								if (!double.IsNaN(v))
									e = double.IsNaN(e) ? v : e + k * (v - e);
							}
							return e;
						};
					case "RSI":
						return i =>
						{
							int len = (int)n(i);
							// Requires i >= len, so the first difference reads bar i-len, which
							// exists.
							if (len < 1 || i < len)
								return double.NaN;
							double gain = 0, loss = 0;
							for (int j = i - len + 1; j <= i; j++)
							{
								double d = x(j) - x(j - 1);
								if (d > 0) gain += d; else loss -= d;
							}
							// Example: len 2 with closes 10, 12, 11 gives gain 2 and loss 1, so
							// 100 - 100/3 ≈ 66.67. No losses give 100.
							return loss == 0 ? 100 : 100 - 100 / (1 + gain / loss);
						};
					case "CROSSOVER":
						// Holds only on the bar where x moves from at or below n to above it. At
						// bar 0 the previous bar fields are NaN, so the comparison fails and gives
						// 0.
						return i => B(x(i) > n(i) && x(i - 1) <= n(i - 1));
					case "CROSSUNDER":
						return i => B(x(i) < n(i) && x(i - 1) >= n(i - 1));
				}
				throw new ExpertAdvisorFormatException("Unknown function '" + name + "' in script");
			}

			/// <summary>Applies an aggregate to the last n values of x up to bar i; NaN with fewer bars.</summary>
			private static double Window(Func<int, double> x, Func<int, double> n, int i, Func<List<double>, int, double> aggregate)
			{
				int len = (int)n(i);
				// Example: SMA(CLOSE,3) needs i >= 2; at i = 1 the window would start at -1, so
				// the result is NaN.
				if (len < 1 || i - len + 1 < 0)
					return double.NaN;
				var values = new List<double>();
				for (int j = i - len + 1; j <= i; j++)
					values.Add(x(j));
				return aggregate(values, len);
			}
		}
	}

	
}
