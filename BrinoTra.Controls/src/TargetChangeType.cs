namespace BradaVik.SolarTarget {
	/// <summary>Specifies type of target change event being raised.</summary>
	public enum TargetChangeType {
		///<summary>A target has been added.</summary>
		Add,

		///<summary>A target has moved.</summary>
		Move,

		///<summary>A target has been deleted.</summary>
		Delete,

		///<summary>A target has been selected or unselected.</summary>
		SelectionChanged,

		///<summary>The process has been cancelled.</summary>
		Cancel,

		///<summary>The targets have been loaded.</summary>
		Loaded
	};
}
