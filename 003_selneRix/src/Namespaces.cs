// Namespaces that first-commit files import but take no type from (an empty namespace of another assembly is not visible here).
namespace selneRix.Globals { }
namespace selneRix.Extensions { }
namespace IPMS.Dbup { }
namespace symeNex.Tools { }
namespace symeNex.Commands { }
namespace symeNex.Classes { }
namespace symeNex.Util { }
namespace symeNex.Exceptions { }
namespace symeNex.Enums { }
namespace symeNex.Helpers.Db { }
namespace symeNex.Extensions { }
