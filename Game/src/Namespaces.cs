// Namespaces that the game names only in a using (or an alias) and that hold no type. A namespace
// without types is not seen from another assembly, so they are declared here, beside their users.
namespace BBAPI { }
namespace JsonFx.Json.Impossible { }
namespace Impossible.Math { }
namespace Impossible.Engine.Net { }
namespace Impossible.Engine.Collections { }
namespace Impossible.Engine.Object { }
namespace Impossible.Game.Data { }
namespace Impossible.Social { }
