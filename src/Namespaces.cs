// Namespaces that the code imports and that hold no type of their own.
namespace _Common.Analytics._AdBreakSmart { }
namespace Toybox.Common { }
namespace _Common._Notifications { }
namespace _Common.Tweaks { }
namespace _Common.Pooling { }
namespace _Common.Conditioning { }
namespace _Content.Scripts.PlayFabLogic { }
