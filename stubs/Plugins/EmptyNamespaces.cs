// Empty declarations of namespaces that src imports but uses nothing from (project-own names and two dead third-party usings).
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
