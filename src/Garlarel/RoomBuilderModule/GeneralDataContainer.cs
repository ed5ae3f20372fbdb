/*
 * Static slot holding one shared Building, null until something assigns it.
 */
using Garlarel.GarlarelWeb;

namespace Garlarel.RoomBuilderModule
{
    public static class GeneralDataContainer
    {
        public static Building Building;
    }
}
