// Stand-in for three outside libraries that PelleTo names only in using lines and of which
// it uses no type: the broker client (BrokerClient), a data table library (DataCore.Table) and
// BrataTia's message library (BrataTia.Messages). A C# namespace exists only if it holds a type,
// hence one placeholder in each.
namespace BrokerClient
{
    static class NamespacePlaceholder { }
}

namespace DataCore.Table
{
    static class NamespacePlaceholder { }
}

namespace BrataTia.Messages
{
    static class NamespacePlaceholder { }
}
