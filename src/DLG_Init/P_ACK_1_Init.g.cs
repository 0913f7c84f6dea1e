namespace DLG_Init {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	
	public partial class P_ACK_1_Init : ResourceDictionary {
	}
}
