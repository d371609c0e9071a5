using Microsoft.CSharp.RuntimeBinder;
using Nevron.UI.WinForm.Controls;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Windows.Forms;
namespace M4.Forms
{
	public partial class frmOrder : NForm
	{


		/// <summary>
		/// Order kinds this window tells apart when placing orders; it is private, so only frmOrder
		/// can use it.
		/// </summary>
		private enum LorberelOrderType
		{
			/// <summary>
			/// Each value is set explicitly, so reordering the members keeps every kind's number
			/// unchanged.
			/// </summary>
			NormalOrder = 0,
			CoverOrder = 1,
			BracketOrder = 2,
			TwoLegOrder = 3,
			ThreeLegOrder = 4,
			AmoOrder = 5
		}
	}
}
