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
