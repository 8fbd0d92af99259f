// Namespaces that files of the tree import without using any of their types.
namespace Foundation.Tasks
{
}

namespace Zenmetor.Network
{
}

namespace LZ4
{
}

namespace LZ4Sharp
{
}

namespace Diagnostics
{
}

namespace Simulation
{
}

namespace Zenmetor.Shared
{
}

namespace Zenmetor.ClientState
{
}

namespace Zenmetor.ContractKiller3.Controller
{
}

namespace Zenmetor.ContractKiller3.Common.Server
{
}

namespace Zenmetor.QualityManager
{
}

namespace SimpleJSON
{
}

namespace Zenmetor.SimpleJSONLib
{
}

namespace Zenmetor.SharedUtilsLib.TimeUtilsLib
{
}

namespace Zenmetor.SharedUtilsLib.CollectionsUtilsLib
{
}

namespace Zenmetor.ContractKiller3.GTexts.Ids
{
}

namespace Zenmetor.ContractKiller3.Server
{
}

namespace Zenmetor.ContractKiller3.Game.WatchdogReference
{
}

namespace Zenmetor.ContractKiller3.TimedEvent
{
}

namespace Zenmetor.ContractKiller3.Game.Server.Model
{
}

namespace Zenmetor.ContractKiller3.Graphics
{
}

namespace Zenmetor.ContractKiller3.Gui.Messages
{
}

namespace Zenmetor.ContractKiller3.Shop
{
}

namespace Zenmetor.ContractKiller3.Gameplay
{
}

namespace Zenmetor.ContractKiller3.Messaging
{
}

namespace Zenmetor.ContractKiller3.Notification
{
}

namespace Zenmetor.ContractKiller3.Rendering
{
}

namespace Zenmetor.Tools
{
}

namespace Zenmetor.Web
{
}

namespace Zenmetor.UtilitiesBasic
{
}

namespace Zenmetor.Data
{
}

namespace Zenmetor.Animations
{
}

namespace Zenmetor.QA
{
}
