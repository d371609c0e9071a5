using System;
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
		/// <summary>
		/// XmlSerializer needs a parameterless constructor. All fields stay null here.
		/// </summary>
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
				// A null value is not accepted, because reading Length throws.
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
		/// Placeholders have the form [buyText|sellText]. For example, "Price [up|down]" gives "Buy
		/// : Price up" or "Sell : Price down". Brackets with no pipe, or with the pipe first, are
		/// removed and their text is kept as is.
		/// </summary>
		public string ParseMessage(BuyOrSell buySell)
		{
			string ret = buySell + " : " + Message;
			// Each pass removes one bracket pair, so the loop ends once no pair is left.
			while (true)
			{
				int idx1 = ret.IndexOf("[");
				if (idx1 < 0)
					break;
				int idx2 = ret.IndexOf("]");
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
	}

	
}
