/*
 * Contract for a round gauge view: a presenter positions and hides needles, sets text, the unit
 * and scale labels, and picks the content type.
 */
using System;
using SelneVio.Shared;

namespace SelneVio.Android.GaugeView
{
	public interface IView : IBaseView<IPresenter>
	{
        void SetNeedleValue(NeedlePosition needle, float percentOfMax);
        void SetNeedleVisible(NeedlePosition position, bool isVisible);
		void SetTextValue(NeedlePosition engine, string value);
		void SetGaugeType(GaugeContentType type, EngineInstallation installation);
		void SetUnit(string unitName, string[] gaugeValues);
		bool IsAddedToActivity();
	}

	/// <summary>
	/// This is a separate type from the trip view's NeedlePosition with the same members, so
	/// converting between the two needs a cast.
	/// </summary>
	public enum NeedlePosition
	{
		Port,
		Starboard,
        Single
	}

	public enum EngineInstallation
	{
		Single,
		Twin
	}
}
