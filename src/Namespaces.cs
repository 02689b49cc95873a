// Namespaces that only `using` lines name; nothing is declared in them.
namespace StarEngine { }
namespace Gameconfig { }
namespace Network { }
namespace ProtoSerializer { }
namespace AvatarSystem { }
namespace Zaldara { }
namespace data { }
namespace UI.Misc { }
namespace UI.Integral { }
namespace proto_bt_base { }
namespace ProtoModel { }
namespace HeroFight.Common { }
