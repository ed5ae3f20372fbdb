// Empty declarations of namespaces that src imports but uses nothing from (project-own names, two dead third-party usings and
// the engine's scene management).
namespace singleton.settings { }
namespace OBVOLIA.Services { }
namespace SceneBuilding.Objects { }
namespace Garlarel.TileGenerator { }
namespace Garlarel.ContourManipulation { }
namespace Garlarel.RoomBuilderModule.Selection { }
namespace MeshCore { }
namespace Garlarel.MeshBuilding { }
namespace PlanarReflections { }
namespace DummiesMan { }
namespace UnityEngine.SceneManagement { }
