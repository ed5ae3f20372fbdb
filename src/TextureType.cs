/// <summary>
/// Two texture roles: albedo and normal map.
/// </summary>
public enum TextureType { Albedo, Normal }
