/*
 * Checks how KBDMgrCmdLineParser picks a starting view: /t opens the top-row tab, an unknown
 * switch still parses with view None, and an empty argument list fails. Parallel runs are off for
 * the whole test assembly.
 */
using KBDMgr;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KBDMgr.Tests
{
    public class CmdLineTests
    {
        [Fact]
        public void SwitchChoosesTheFirstTab()
        {
            KBDMgrCmdLineParser parser = new KBDMgrCmdLineParser();
            Assert.True(parser.Parse(new List<string> { "/t" }));
            Assert.Equal(KBDMgrView.KbdTopRow, parser.View);

            parser = new KBDMgrCmdLineParser();
            Assert.True(parser.Parse(new List<string> { "/x" }));
            Assert.Equal(KBDMgrView.None, parser.View);

            Assert.False(new KBDMgrCmdLineParser().Parse(new List<string>()));
        }
    }
}
