namespace TradingCore.NotificationSystem
{
    /// <summary>
    /// AllTradesForm imports this namespace but uses nothing from it. A C# namespace exists only
    /// while it holds a type, so this empty type keeps the import valid.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
