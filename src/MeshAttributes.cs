/// <summary>
/// Eight mesh data channels, from vertices through triangles.
/// </summary>
public enum MeshAttributes { Vertices, Normals, Tangents, Binormals, TexCoords, MatIndices, ObjectIDs, Triangles }
