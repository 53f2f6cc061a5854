/// <summary>
/// Shop state of one customization option: not bought, bought, or bought and applied.
/// </summary>
public enum StatusDetail { LOCKED, BOUGHT, ACTIVE };

public enum BuyTypePopup { Color, Wheel, Part };
