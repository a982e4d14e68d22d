// Namespaces that first-commit files import (FamiliaService.cs, DocLinha.cs) but take no type from.
namespace selneRix.Globals { }
namespace selneRix.Extensions { }
namespace IPMS.Dbup { }
