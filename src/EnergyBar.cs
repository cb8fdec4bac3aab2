using UnityEngine;

/// <summary>
/// The bar the callers name EnergyBar is a GuiLinearIndicator.
/// </summary>
public class EnergyBar : GuiLinearIndicator {
}
