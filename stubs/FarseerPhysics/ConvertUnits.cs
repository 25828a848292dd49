// Stand-in for FarseerPhysics' ConvertUnits: scales between display units (pixels) and simulation units (metres).
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    public static class ConvertUnits
    {
        private static float _DisplayUnitsToSimUnitsRatio = 100f;
        private static float _SimUnitsToDisplayUnitsRatio = 1 / _DisplayUnitsToSimUnitsRatio;

        public static void SetDisplayUnitToSimUnitRatio(float displayUnitsPerSimUnit)
        {
            _DisplayUnitsToSimUnitsRatio = displayUnitsPerSimUnit;
            _SimUnitsToDisplayUnitsRatio = 1 / displayUnitsPerSimUnit;
        }

        public static float ToDisplayUnits(float simUnits) { return simUnits * _DisplayUnitsToSimUnitsRatio; }
        public static Vector2 ToDisplayUnits(Vector2 simUnits) { return simUnits * _DisplayUnitsToSimUnitsRatio; }
        public static float ToSimUnits(float displayUnits) { return displayUnits * _SimUnitsToDisplayUnitsRatio; }
        public static Vector2 ToSimUnits(Vector2 displayUnits) { return displayUnits * _SimUnitsToDisplayUnitsRatio; }
    }
}
