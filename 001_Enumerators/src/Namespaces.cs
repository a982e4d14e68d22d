// Namespaces que outros ficheiros importam sem usar nenhum tipo deles; um tipo interno faz existir cada um fora deste assembly.
namespace symeNex.Tools { internal static class Namespace { } }
namespace symeNex.Commands { internal static class Namespace { } }
namespace symeNex.Classes { internal static class Namespace { } }
namespace symeNex.Util { internal static class Namespace { } }
namespace symeNex.Exceptions { internal static class Namespace { } }
namespace symeNex.Enums { internal static class Namespace { } }
namespace symeNex.Dialogs { internal static class Namespace { } }
namespace symeNex.Helpers.Db { internal static class Namespace { } }
namespace symeNex.Extensions { internal static class Namespace { } }
namespace selneRix.Globals { internal static class Namespace { } }
namespace selneRix.Extensions { internal static class Namespace { } }
namespace IPMS.Dbup { internal static class Namespace { } }
