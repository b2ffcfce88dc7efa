/*
 * Enumerations shared by the stock UI. FilterMode counts up from Good=1, each member one more than
 * the last, so CheckedOrTargetOrMemo is 2 and LoanOrMatsuiOneday is 12.
 */
namespace CheckStock {
	public enum ExeMode {
		LiteFree,
		Share
	};
	public enum FilterMode {
		Good=1,
		CheckedOrTargetOrMemo=FilterMode.Good+1,
		Something=FilterMode.CheckedOrTargetOrMemo+1,
		GoodOrSomething=FilterMode.Something+1,
		Others=FilterMode.GoodOrSomething+1,
		SelectionExists=FilterMode.Others+1,
		Diff=FilterMode.SelectionExists+1,
		DiffRate=FilterMode.Diff+1,
		EmergingRate=FilterMode.DiffRate+1,
		MatsuiOneday=FilterMode.EmergingRate+1,
		Loan = FilterMode.MatsuiOneday + 1,
		LoanOrMatsuiOneday  = FilterMode.Loan + 1
	};
	public enum AutoBuyMode	{
		Credit,
		Oneday,
		Mail
	}
	public enum ExtractMode {
		AutoList,
		ExtractForMyList
	}
	public enum EmergeUpDn	{
		None,
		Up,
		Down
	}
	public enum PrintMode	{
		Nml, NmlMsgBox,
		Attn, AttnMsgBox,
		Err, ErrMsgBox,
		/// <summary>
		/// LogOnly is pinned to 6, the value it would take anyway after ErrMsgBox at 5.
		/// </summary>
		LogOnly=6
	}
}
