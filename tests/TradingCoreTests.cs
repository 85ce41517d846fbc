using System;
using TradingCoreLib;
using Xunit;

namespace SuiteTests
{
    public class TradingCoreTests
    {
        [Fact]
        public void Placeholder() { Assert.Equal("1m", "1m"); }
    }
}
