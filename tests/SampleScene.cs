/*
 * Builds a small sample room scene on disk for tests. Write creates the resource folder and fills
 * it with the binary contours, cube mesh and images from Resources. It then serialises the JSON
 * from Scene, after an optional edit such as Shift, under RoomScene's container key. Scene refers
 * to resources by file name and to its own elements through the GUID and id helpers, so names here
 * and in Resources must stay in step. Contour, Mesh, Png and Bmp encode the byte formats, taking
 * signatures and versions from RoomScene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Example;
using Newtonsoft.Json.Linq;

namespace Tests
{
    // A small room scene for the tests: "<folder>/sample.jscene" plus its resource folder "<folder>/sample".
    // One floor of four walls (4 x 3 m, 2.7 m high, centred on the origin, Z up) with a doorway, one room,
    // a cube object, a black -> green -> yellow window on wall 0's inner side holding two rows (single tiles
    // and a two-tile pattern, the last tile of each row crossing the yellow window's right edge at x = 2),
    // a painter, the materials "wall" (PNG albedo, BMP normal map) and "T1" (tile, PNG), one light,
    // six cubemap images and an object set.
    public static class SampleScene
    {
        /// <summary>
        /// Used both as the resource folder name and as the scene file's base name, so the scene's
        /// relative file names resolve inside "&lt;folder&gt;/sample".
        /// </summary>
        public const string Name = "sample";
        /// <summary>
        /// Width runs along x (walls 0 and 2) and Depth along y (walls 1 and 3); Thickness only
        /// feeds leftOffset and rightOffset, not the surface matrices.
        /// </summary>
        public const float Width = 4f, Depth = 3f, Height = 2.7f, Thickness = 0.1f;
        public const string FloorGuid = "F0000000-0000-0000-0000-000000000001";
        public const string CeilingGuid = "F0000000-0000-0000-0000-000000000002";
        public const string BlackGuid = "B0000000-0000-0000-0000-000000000001";
        public const string GreenGuid = "B0000000-0000-0000-0000-000000000002";
        public const string YellowGuid = "B0000000-0000-0000-0000-000000000003";
        public const string PainterGuid = "B0000000-0000-0000-0000-000000000004";
        public const string ObjectGuid = "C0000000-0000-0000-0000-000000000001";
        public const string DoorwayGuid = "D0000000-0000-0000-0000-000000000001";
        public const string YellowId = "Y1";
        // Corners in file coordinates (x, y; z up), walls i: Corners[i] -> Corners[i + 1].
        public static readonly float[][] Corners = { new[] { -2f, -1.5f }, new[] { 2f, -1.5f }, new[] { 2f, 1.5f }, new[] { -2f, 1.5f } };
        /// <summary>
        /// Only a single-digit i keeps the string at GUID length; the walls use 0 to 3.
        /// </summary>
        public static string WallGuid(int i) => $"A0000000-0000-0000-0000-00000000000{i}";
        /// <summary>
        /// Inner side GUIDs end in 10 to 13 and outer ones (next helper) in 20 to 23, so the two
        /// sides of a wall never share a GUID.
        /// </summary>
        public static string InnerGuid(int i) => $"E0000000-0000-0000-0000-00000000001{i}";
        public static string OuterGuid(int i) => $"E0000000-0000-0000-0000-00000000002{i}";
        /// <summary>
        /// These forward side ids are also the input of RoomKey, so renaming them changes the
        /// room's key.
        /// </summary>
        public static string InnerId(int i) => "in" + i;
        public static string OuterId(int i) => "out" + i;
        /// <summary>
        /// Order +x, -x, +y, -y, +z, -z; the same names are written as images by Resources and
        /// listed under environment by Scene.
        /// </summary>
        public static readonly string[] CubemapImages = { "sky+x.png", "sky-x.png", "sky+y.png", "sky-y.png", "sky+z.png", "sky-z.png" };

        public static string Write(string folder) => Write(folder, null);

        // Writes the resources and the scene; edit may change the scene document before it is written.
        public static string Write(string folder, Action<JObject> edit)
        {
            // The resource folder sits beside the scene file and carries its base name.
            var resources = Path.Combine(folder, Name);
            // CreateDirectory does nothing if the folder exists, and existing files are
            // overwritten below, so Write can be repeated on one folder.
            Directory.CreateDirectory(resources);
            foreach (var (name, bytes) in Resources())
                File.WriteAllBytes(Path.Combine(resources, name), bytes);
            var scene = Scene();
            // The edit runs on the finished document before serialising, so it can change any
            // value, for example Shift(scene).
            edit?.Invoke(scene);
            var path = Path.Combine(folder, Name + ".jscene");
            // The scene is nested under RoomScene.SceneContainerKey, not written at the top level.
            File.WriteAllText(path, new JObject { [RoomScene.SceneContainerKey] = scene }.ToString());
            return path;
        }

        public static IEnumerable<(string name, byte[] bytes)> Resources()
        {
            // Walls 0 and 2 are 4 x 2.7 and walls 1 and 3 are 3 x 2.7, picked by parity in Scene;
            // their lower-left corner is the surface origin.
            yield return ("wall.ccontour", Contour(Rect(0, 0, Width, Height)));
            yield return ("side.ccontour", Contour(Rect(0, 0, Depth, Height)));
            // Matches Corners exactly, spanning x from -2 to 2 and y from -1.5 to 1.5 around the
            // floor's origin.
            yield return ("floor.ccontour", Contour(Rect(-2, -1.5f, 2, 1.5f)));
            // Centred on B1's pivot so it covers the whole 4 x 2.7 inner side of wall 0, from -2
            // to 2 and -1.35 to 1.35.
            yield return ("black.ccontour", Contour(Rect(-Width / 2, -Height / 2, Width / 2, Height / 2)));
            // G1 sits at (-1.5, -1) from B1's pivot, so in B1's frame green spans x from -1.5 to
            // 0.5 and y from -1 to 0.2.
            yield return ("green.ccontour", Contour(Rect(0, 0, 2, 1.2f)));
            // Yellow sits at (0, 0) in green, so it covers the same rectangle; its right edge is x
            // = 2 in its own frame.
            yield return ("yellow.ccontour", Contour(Rect(0, 0, 2, 1.2f)));
            // A 0.6 x 0.3 tile centred on its origin. Row R1 centres such tiles at x = 0.3, 0.9,
            // 1.5, 2.1 with y = 0.15, so the last one spans 1.8 to 2.4 and crosses x = 2. Row R2
            // centres two-tile patterns at 0.6 and 1.8 with y = 0.45; the last pattern's right
            // tile is at 1.8 + 0.3 = 2.1 and crosses x = 2 the same way.
            yield return ("tile.ccontour", Contour(Rect(-0.3f, -0.15f, 0.3f, 0.15f)));
            yield return ("cube.cmesh", CubeMesh(0.5f));
            // Each image is a solid colour; only the colour and size vary between calls.
            yield return ("wall.png", Png(2, 2, 200, 200, 190));
            yield return ("tile.png", Png(2, 2, 30, 90, 160));
            yield return ("wall_normal.bmp", Bmp(2, 2, 128, 128, 255));
            foreach (var image in CubemapImages)
                yield return (image, Png(4, 4, 120, 170, 230));
        }

        /// <summary>
        /// All cross references are by key: surfaces and the cube use material "wall", areas and
        /// painter point at surface or area GUIDs, and the room's floor and ceiling GUIDs match the
        /// first two surfaces.
        /// </summary>
        public static JObject Scene()
        {
            var walls = new JArray();
            // The ceiling keeps x but flips y and z, which stays right-handed and puts its normal
            // facing down into the room at z = Height.
            var surfaces = new JArray
            {
                Surface(FloorGuid, "floor.ccontour", Matrix(X, Y, Z, (0, 0, 0)), "wall"),
                Surface(CeilingGuid, "floor.ccontour", Matrix(X, (0, -1, 0), (0, 0, -1), (0, 0, Height)), "wall")
            };
            for (var i = 0; i < 4; i++)
            {
                // The modulo wraps wall 3 back to corner 0, closing the outline; the corners run
                // counter-clockwise seen from +z.
                var (s, e) = (Corners[i], Corners[(i + 1) % 4]);
                walls.Add(new JObject
                {
                    ["start"] = new JArray(s[0], s[1], 0), ["end"] = new JArray(e[0], e[1], 0), ["guid"] = WallGuid(i),
                    ["leftOffset"] = Thickness, ["rightOffset"] = Thickness,
                    ["forward"] = new JObject { ["id"] = InnerId(i), ["scene_guid"] = InnerGuid(i) },
                    ["backward"] = new JObject { ["id"] = OuterId(i), ["scene_guid"] = OuterGuid(i) }
                });
                // Dividing by Length(i) gives a unit vector only because each wall is axis-aligned
                // with length Width or Depth; wall 0 gives (4, 0) / 4 = (1, 0, 0).
                var along = ((e[0] - s[0]) / Length(i), (e[1] - s[1]) / Length(i), 0f);
                // Rotating along by 90° counter-clockwise points into the room, since the room
                // lies left of counter-clockwise walls: wall 0 gives (0, 1), wall 1 gives (-1, 0).
                var inward = (-along.Item2, along.Item1, 0f);
                var shape = i % 2 == 0 ? "wall.ccontour" : "side.ccontour";
                // The inner frame is (-along, Z, inward) anchored at the wall's end, so contour x
                // from 0 to Length runs back towards the start. (-1,0,0) × (0,0,1) = (0,1,0) =
                // inward, so the frame is right-handed.
                surfaces.Add(Surface(InnerGuid(i), shape, Matrix(Neg(along), Z, inward, (e[0], e[1], 0)), "wall"));
                // The outer frame is (along, Z, -inward) at the start; both surfaces lie on the
                // wall's centre line.
                surfaces.Add(Surface(OuterGuid(i), shape, Matrix(along, Z, Neg(inward), (s[0], s[1], 0)), "wall"));
            }
            // Identity placement, with the same box as the plan for both world and local bounds.
            var room = new JObject
            {
                ["name"] = "Room", ["matrix"] = Matrix(X, Y, Z, (0, 0, 0)), ["world_aabb"] = Aabb(), ["local_aabb"] = Aabb(),
                ["floor_guid"] = FloorGuid, ["ceiling_guid"] = CeilingGuid
            };
            // The doorway belongs to wall 2, which is Width = 4 long; 0.9 x 2.0 fits under the 2.7
            // wall height.
            var doorway = new JObject
            {
                ["guid"] = DoorwayGuid, ["width"] = 0.9, ["height"] = 2.0, ["wall"] = WallGuid(2), ["position"] = 2.0,
                ["surfaces"] = new JArray(new JObject { ["guid"] = "D0000000-0000-0000-0000-000000000002", ["width"] = 0.9, ["height"] = 2.0, ["dir"] = new JArray(0, 1, 0, 0) })
            };
            // Area chain B1 -> G1 -> Y1 is linked by parent ids and parent GUIDs, with B1 on wall
            // 0's inner surface. Samples S1 and S2 use steps 0.6 and 1.2, matching the tile and
            // pattern widths, and the pattern's two T1 children at ±0.3 abut with zero gap. Rows
            // are keyed by YellowId. The object set is keyed by the cube's own GUID.
            return new JObject
            {
                ["materials"] = new JObject
                {
                    ["wall"] = Material(0.9f, "wall.png", "wall_normal.bmp"),
                    ["T1"] = Material(1f, "tile.png", null)
                },
                ["surfaces"] = surfaces,
                ["boxes"] = new JArray(),
                ["plan"] = new JObject
                {
                    ["floors"] = new JArray(new JObject
                    {
                        ["geometry"] = new JObject { ["walls"] = walls }, ["height"] = Height, ["slab"] = 0.2,
                        ["rooms"] = new JObject { [RoomKey(Enumerable.Range(0, 4).Select(InnerId))] = room },
                        ["doorways"] = new JArray(doorway)
                    }),
                    ["world_aabb"] = Aabb()
                },
                ["objects"] = new JArray(new JObject
                {
                    ["id"] = "O1", ["name"] = "Cube", ["guid"] = ObjectGuid, ["parent_guid"] = FloorGuid, ["mesh"] = "cube.cmesh",
                    ["materials"] = new JArray("wall"), ["visible"] = true, ["matrix"] = Matrix(X, Y, Z, (0.5f, 0.5f, 0))
                }),
                ["areas"] = new JArray(
                    Area("B1", BlackGuid, null, InnerGuid(0), 0, "black.ccontour", (0, 0)),
                    Area("G1", GreenGuid, "B1", BlackGuid, 1, "green.ccontour", (-1.5f, -1f)),
                    Area(YellowId, YellowGuid, "G1", GreenGuid, 2, "yellow.ccontour", (0, 0))),
                ["tiles"] = new JObject
                {
                    ["T1"] = new JObject { ["name"] = "Tile 600x300", ["width"] = 600, ["height"] = 300, ["shape"] = "tile.ccontour" },
                    ["P1"] = new JObject
                    {
                        ["name"] = "Pattern", ["width"] = 1200, ["height"] = 300,
                        ["pattern"] = new JObject
                        {
                            ["name"] = "Two tiles", ["cellGrow"] = new JArray(1.2, 0), ["rowGrow"] = new JArray(0, 0.3), ["gap"] = 0,
                            ["children"] = new JArray(Part("T1", -0.3f), Part("T1", 0.3f))
                        }
                    }
                },
                ["samples"] = new JObject
                {
                    ["S1"] = new JObject { ["master_id"] = "T1", ["cellGrow"] = new JArray(0.6, 0), ["rowGrow"] = new JArray(0, 0.3) },
                    ["S2"] = new JObject { ["master_id"] = "P1", ["cellGrow"] = new JArray(1.2, 0), ["rowGrow"] = new JArray(0, 0.3) }
                },
                ["rows"] = new JObject
                {
                    [YellowId] = new JArray(
                        Row("R1", "S1", 0.6f, 0.15f, 0.3f, 0.9f, 1.5f, 2.1f),
                        Row("R2", "S2", 1.2f, 0.45f, 0.6f, 1.8f))
                },
                ["painters"] = new JArray(new JObject
                {
                    ["id"] = "PA1", ["parent_id"] = "B1", ["guid"] = PainterGuid, ["parent_guid"] = BlackGuid,
                    ["involute"] = InnerGuid(0), ["shape"] = "black.ccontour", ["offset"] = new JArray(0, 0, 0)
                }),
                ["lights"] = new JArray(new JObject
                {
                    ["name"] = "Lamp", ["type"] = "Point", ["power"] = 30, ["matrix"] = Matrix(X, Y, Z, (0, 0, 2.5f))
                }),
                ["sets"] = new JObject
                {
                    [ObjectGuid] = new JArray(new JObject { ["name"] = "Cubes", ["guid"] = "C0000000-0000-0000-0000-000000000002", ["items"] = new JArray(ObjectGuid) })
                },
                ["ground_position"] = new JArray(0, 0, 0),
                ["environment"] = new JObject { ["cubemap_images"] = new JArray(CubemapImages) }
            };
        }

        // An edit that moves the plan off the origin by (ShiftX, ShiftY) (file axes): wall ends, surfaces, objects,
        // lights, the room and the boxes of the plan and the room.
        public const float ShiftX = 3f, ShiftY = 2f;
        /// <summary>
        /// Changes the document in place through JToken indexers; areas, rows, the doorway, painter
        /// offset and ground_position are not touched.
        /// </summary>
        public static void Shift(JObject scene)
        {
            void Move(JToken xy)
            {
                // Values are read and written back as float, so a 0 stored as an integer becomes
                // 3.0 after the move.
                xy[0] = (float)xy[0] + ShiftX;
                xy[1] = (float)xy[1] + ShiftY;
            }
            // Values() is lazy and is enumerated twice below, each time over the same room
            // objects.
            var rooms = scene["plan"]["floors"][0]["rooms"].Values();
            foreach (var end in scene["plan"]["floors"][0]["geometry"]["walls"].SelectMany(w => new[] { w["start"], w["end"] }))
                Move(end);
            // Index 3 is the position column written by Matrix, so [0] and [1] are its x and y.
            foreach (var item in scene["surfaces"].Concat(scene["objects"]).Concat(scene["lights"]).Concat(rooms))
                Move(item["matrix"][3]);
            // The plan box and each room box are separate objects built by Aabb, so every corner
            // is moved once.
            foreach (var corner in rooms.Append(scene["plan"]).SelectMany(b => new[] { b["world_aabb"]["min"], b["world_aabb"]["max"] }))
                Move(corner);
        }

        /// <summary>
        /// Even walls run along x and odd ones along y, matching Corners.
        /// </summary>
        public static float Length(int wall) => wall % 2 == 0 ? Width : Depth;

        // The room key: MD5 of the sorted wall-side ids joined with ';', hex bytes without leading zeros, upper case.
        public static string RoomKey(IEnumerable<string> sideIds)
        {
            // Sorting before joining makes the key independent of input order: in0..in3 always
            // yield "in0;in1;in2;in3".
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(string.Join(";", sideIds.OrderBy(id => id))));
            // The "x" format has no zero padding, so a byte 0x05 adds "5", not "05", and the key
            // may be shorter than 32 characters.
            return string.Concat(hash.Select(b => b.ToString("x"))).ToUpper();
        }

        private static readonly (float, float, float) X = (1, 0, 0), Y = (0, 1, 0), Z = (0, 0, 1);
        private static (float, float, float) Neg((float x, float y, float z) v) => (-v.x, -v.y, -v.z);

        // Four columns (x axis, y axis, z axis, position), each [x, y, z, w].
        public static JArray Matrix((float, float, float) x, (float, float, float) y, (float, float, float) z, (float, float, float) t) =>
            new JArray(Column(x, 0), Column(y, 0), Column(z, 0), Column(t, 1));

        /// <summary>
        /// Direction columns get w = 0 and the position column w = 1.
        /// </summary>
        private static JArray Column((float x, float y, float z) v, float w) => new JArray(v.x, v.y, v.z, w);

        /// <summary>
        /// Each call builds a new object: x from -2 to 2, y from -1.5 to 1.5, z from 0 to Height.
        /// </summary>
        private static JObject Aabb() => new JObject
        {
            ["min"] = new JArray(-Width / 2, -Depth / 2, 0), ["max"] = new JArray(Width / 2, Depth / 2, Height)
        };

        private static JObject Surface(string guid, string shape, JArray matrix, string material) => new JObject
        {
            ["guid"] = guid, ["name"] = "Surface", ["matrix"] = matrix, ["shape"] = shape, ["type"] = "Face", ["visible"] = true,
            ["Material"] = material
        };

        private static JObject Material(float roughness, string albedo, string normal)
        {
            var material = new JObject
            {
                ["pbr_opacity"] = 1, ["pbr_base"] = 1, ["pbr_base_color"] = new JArray(1, 1, 1), ["pbr_roughness"] = roughness,
                ["albedoMap"] = new JObject { ["filename"] = albedo, ["texelScale"] = 1 },
                ["texTransform"] = new JObject { ["scale"] = new JArray(1, 1), ["translate"] = new JArray(0, 0) }
            };
            // Only "wall" has a normal map; "T1" is built with none and so gets no bumpMap.
            if (normal != null)
                material["bumpMap"] = new JObject { ["filename"] = normal, ["texelScale"] = 1 };
            return material;
        }

        // Area matrices are in engine axes (Y up on the surface, Z out of it), relative to the parent's pivot.
        private static JObject Area(string id, string guid, string parentId, string parentGuid, int type, string shape, (float x, float y) at) => new JObject
        {
            ["id"] = id, ["guid"] = guid, ["parent_id"] = parentId, ["parent_guid"] = parentGuid, ["type"] = type,
            ["cliped_shape"] = shape, ["orig_shape"] = shape, ["local_matrix"] = Matrix(X, Y, Z, (at.x, at.y, 0)),
            ["pivot"] = Matrix(X, Y, Z, (0, 0, 0))
        };

        /// <summary>
        /// Places one pattern child along x at the given offset, unrotated.
        /// </summary>
        private static JObject Part(string id, float x) => new JObject
        {
            ["id"] = id, ["name"] = id, ["position"] = new JArray(x, 0, 0), ["rotation"] = 0
        };

        // A row at the yellow window's pivot; cells at (x, y) in the pivot's plane.
        private static JObject Row(string id, string sample, float step, float y, params float[] xs) => new JObject
        {
            ["id"] = id, ["type"] = "X", ["rowGrow"] = new JArray(0, 0.3), ["position"] = new JArray(0, 0, 0), ["shift"] = 0,
            ["matrix"] = Matrix(X, Y, Z, (0, 0, 0)),
            ["row_content"] = new JObject
            {
                [sample] = new JObject
                {
                    ["cellGrow"] = new JArray(step, 0),
                    ["instances"] = new JArray(xs.Select((x, i) => new JObject
                    {
                        ["id"] = $"{id}C{i}", ["position"] = new JArray(x, y, 0), ["rotation"] = 0, ["index"] = i
                    }))
                }
            }
        };

        /// <summary>
        /// Corners go (x0,y0), (x0,y1), (x1,y1), (x1,y0); Rect(0, 0, 4, 2.7) gives the wall outline
        /// 0,0 0,2.7 4,2.7 4,0.
        /// </summary>
        public static float[] Rect(float x0, float y0, float x1, float y1) => new[] { x0, y0, x0, y1, x1, y1, x1, y0 };

        // Contour file: signature, number type 0 (float), count, version, then per contour the local signature,
        // a skipped byte, the type (0 = lines), the point count and (x, y, 0) points.
        public static byte[] Contour(params float[][] contours)
        {
            // Each contour is written in turn after the file header, and the buffer is returned
            // whole at the end.
            using var stream = new MemoryStream();
            using var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes(RoomScene.ContourSignature));
            // Number type 0 selects float coordinates for every point below.
            writer.Write(0);
            writer.Write(contours.Length);
            // The version written is whatever type ContourVersions holds, since BinaryWriter picks
            // the overload from it.
            writer.Write(RoomScene.ContourVersions[0]);
            foreach (var xy in contours)
            {
                writer.Write(Encoding.ASCII.GetBytes(RoomScene.ContourLocalSignature));
                // This byte is skipped, so its value is arbitrary; the next byte is the line type.
                writer.Write((byte)0);
                writer.Write((byte)0);
                // Two floats per point, so Rect's eight values give a count of 4.
                writer.Write(xy.Length / 2);
                for (var i = 0; i < xy.Length; i += 2)
                {
                    writer.Write(xy[i]);
                    writer.Write(xy[i + 1]);
                    // Points are flat, so each gets z = 0.
                    writer.Write(0f);
                }
            }
            return stream.ToArray();
        }

        // Mesh file: signature, then blocks (magic, attribute, element size, format 1, byte size, data).
        public static byte[] Mesh(params (MeshAttributes attribute, float[] data)[] blocks)
        {
            using var stream = new MemoryStream();
            using var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes(RoomScene.MeshSignature));
            foreach (var (attribute, data) in blocks)
            {
                // Every block repeats the magic before its header.
                writer.Write(RoomScene.MeshMagic);
                writer.Write((int)attribute);
                // Every attribute is written as three 4-byte floats (12 bytes), which is why
                // CubeMesh pads texture coordinates with a zero third value.
                writer.Write(12);
                writer.Write(1);
                // Byte size of the data that follows: the float count times 4.
                writer.Write(data.Length * 4);
                foreach (var value in data)
                    writer.Write(value);
            }
            return stream.ToArray();
        }

        // A cube of the given edge standing on z = 0, centred on x = y = 0, as a triangle soup (file axes).
        public static byte[] CubeMesh(float edge)
        {
            // The three lists grow in step, one entry of three floats per vertex each.
            var (vertices, normals, uvs) = (new List<float>(), new List<float>(), new List<float>());
            // Six faces of two triangles each give 36 vertices, so each list ends with 108 floats.
            var h = edge / 2;
            foreach (var axis in new[] { 0, 1, 2 })
                foreach (var sign in new[] { -1f, 1f })
                {
                    // u and v are the other two axes in cyclic order, so (axis, u, v) is
                    // right-handed and the corner order is counter-clockwise seen from the +axis
                    // side.
                    var (u, v) = ((axis + 1) % 3, (axis + 2) % 3);
                    var corners = new[] { (-1f, -1f), (1f, -1f), (1f, 1f), (-1f, -1f), (1f, 1f), (-1f, 1f) };
                    // Reversing flips the winding on the negative faces, so every face stays
                    // counter-clockwise seen from outside.
                    if (sign < 0)
                        Array.Reverse(corners);
                    foreach (var (a, b) in corners)
                    {
                        var p = new float[3];
                        p[axis] = sign * h;
                        p[u] = a * h;
                        p[v] = b * h;
                        // Lifting by h makes the cube span z from 0 to edge: the bottom face gets
                        // -h + h = 0 and the top h + h = edge.
                        p[2] += h;
                        vertices.AddRange(p);
                        var n = new float[3];
                        n[axis] = sign;
                        normals.AddRange(n);
                        // Corner values of -1 and 1 map to texture coordinates 0 and 1; the third
                        // zero fills the 12-byte element.
                        uvs.AddRange(new[] { (a + 1) / 2, (b + 1) / 2, 0 });
                    }
                }
            return Mesh((MeshAttributes.Vertices, vertices.ToArray()), (MeshAttributes.Normals, normals.ToArray()),
                (MeshAttributes.TexCoords, uvs.ToArray()));
        }

        public static byte[] Png(int width, int height, byte r, byte g, byte b)
        {
            // Three bytes per pixel, red, green, blue, all set to the same colour.
            var pixels = new byte[width * height * 3];
            for (var i = 0; i < pixels.Length; i += 3)
                (pixels[i], pixels[i + 1], pixels[i + 2]) = (r, g, b);
            using var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }

        // An uncompressed 24-bit BMP (rows bottom-up, padded to 4 bytes).
        public static byte[] Bmp(int width, int height, byte r, byte g, byte b)
        {
            // Rows are padded to a multiple of 4 bytes: width 2 gives 6 bytes, rounded to (6 + 3)
            // / 4 * 4 = 8.
            var row = (width * 3 + 3) / 4 * 4;
            using var stream = new MemoryStream();
            using var writer = new BinaryWriter(stream);
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            // File size is headers plus pixel data: for 2 x 2 that is 54 + 8 * 2 = 70.
            writer.Write(54 + row * height);
            writer.Write(0);
            // Pixel data begins after the 14-byte file header and the 40-byte info header.
            writer.Write(54);
            writer.Write(40);
            writer.Write(width);
            // A positive height means bottom-up rows; with a single colour, row order makes no
            // difference.
            writer.Write(height);
            writer.Write((short)1);
            writer.Write((short)24);
            // Compression 0 means the pixels are stored raw.
            writer.Write(0);
            writer.Write(row * height);
            // The horizontal and vertical resolution fields.
            writer.Write(2835);
            writer.Write(2835);
            // Zero colours in the palette, as 24-bit images use none.
            writer.Write(0);
            writer.Write(0);
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                    writer.Write(new[] { b, g, r });
                // Pads each row to the length computed in row.
                writer.Write(new byte[row - width * 3]);
            }
            return stream.ToArray();
        }
    }
}
