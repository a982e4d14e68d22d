/*
 * Declares an internal struct of two uint fields and two service-setting enums with fixed values:
 * ServiceBootFlag runs from 0 to 4 and ServiceError from 0 to 3, with no gaps.
 */
using symeNex.Enumerators;

using System.Management;

namespace symeNex.Helpers
{
    internal struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }
    public enum ServiceBootFlag
    {
        //Device Driver Start..........
        Start = 0,
        //Winnt.exe during install..........
        SystemStart = 1,
        AutoStart = 2,
        DemandStart = 3,
        Disabled = 4,
    }
    public enum ServiceError
    {
        Ignore = 0,
        Normal = 1,
        Severe = 2,
        Critical = 3,
    }
}
