/*
 * Loads the data and the script assembly, then checks that no script failed to load. It also
 * checks that the registry builds sample skills, a passive and each listed function event by ID.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using Xunit;

namespace SydeTix.Tests
{
    public class RegistryTests
    {
        [Fact]
        public void TheWholeAssemblyLoadsAgainstDataWithNoFailure()
        {
            Host.Load();

            Assert.Empty(XmdsBattleSkill.Failures);
            Assert.NotNull(XmdsBattleSkill.CreateSkill(100020));
            Assert.NotNull(XmdsBattleSkill.CreateSkill(XmdsBattleSkill.DefaultSkillScriptID));
            Assert.NotNull(XmdsBattleSkill.CreatePassiveSkill(501060));
            foreach (var id in new[] { 10000, 10001, 10002, 10003, 10005 })
            {
                Assert.NotNull(XmdsBattleSkill.GetFunctionEvent(id));
            }
        }
    }
}
