/// <summary>
/// Four area kinds: Black, Green, Yellow and Inset.
/// </summary>
public enum CeramicAreaType { Black, Green, Yellow, Inset }
