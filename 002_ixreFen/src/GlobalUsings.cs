// Os ficheiros de ixreFen escrevem Enumerators.DateValue / Enumerators.Year (enums de symeNex.Enumerators).
global using Enumerators = symeNex.Enumerators;
