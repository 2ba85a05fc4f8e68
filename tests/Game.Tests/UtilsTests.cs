/*
 * Checks ServerConfigLoadUtils and WordStockUtils with only the managers they need added, not the
 * full start. The main config is requested once with nothing listening and once against a
 * LocalServer that returns a fixed JSON answer, and the stored config and the recorded request are
 * checked.
 */
using System;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start's main config and the new player's word group, through the game's own utility classes.</summary>
    public class UtilsTests : EngineTest
    {
        [Fact]
        public void TheMainConfigAnswersFalseOfflineAndIsStoredFromTheServer()
        {
            DataManager data = AppFacade.Instance.AddManager<DataManager>("DataManager");
            AppFacade.Instance.AddManager<DownLoadManager>("DownloadManager");
            bool? answer = null;

            // With no server reachable, the callback gets false and nothing is stored: SourceData
            // stays null and GetMainConfig false.
            new ServerConfigLoadUtils().GetServerConfig(WWWFormUtils.GetMainForm(), ok => answer = ok);
            Assert.True(Engine.RunUntil(() => answer != null, 30));
            Assert.False(answer.Value);
            Assert.Null(data.SourceData);
            Assert.False(data.ProcessData.GetMainConfig);

            string request;
            // The LocalServer answers every path with code 0 and this data, and records each
            // request as raw text.
            using (var server = new LocalServer(path => (200, Encoding.UTF8.GetBytes("{\"code\":0,\"data\":{\"ItemQueue\":\"COIN,HINT\",\"EventShow\":true}}"))))
            {
                answer = null;
                new ServerConfigLoadUtils().GetServerConfig(WWWFormUtils.GetMainForm(), ok => answer = ok);
                Assert.True(Engine.RunUntil(() => answer != null, 300));
                // The raw request begins with its method and path, which is what the final asserts
                // check.
                request = server.requests[0];
            }

            Assert.True(answer.Value);
            Assert.Equal("COIN,HINT", data.SourceData.ItemQueue);
            Assert.True(data.SourceData.EventShow);
            Assert.True(data.ProcessData.GetMainConfig);
            Assert.StartsWith("POST /api/wordMania/initConfig ", request);
            Assert.Contains("configName=AdsConfig", request);
        }

        [Fact]
        public void AnOrganicNewPlayerGetsWordGroupAOrBOnce()
        {
            GD.Start();
            DataManager data = AppFacade.Instance.AddManager<DataManager>("DataManager");
            Assert.True(WordStockUtils.CheckPlayerIsOrganic());
            // Before handling, the player holds the default group.
            Assert.Equal(Const.DefaultWordGroups, data.PlayerData.PlayerWordGroup);

            WordStockUtils.HandlePlayerWordGroup();
            string group = data.PlayerData.PlayerWordGroup;
            Assert.Contains(group, new[] { "A", "B" });

            // Twenty further calls must keep the first group, so it is assigned once and not drawn
            // again.
            for (int i = 0; i < 20; i++)
            {
                WordStockUtils.HandlePlayerWordGroup();
                Assert.Equal(group, data.PlayerData.PlayerWordGroup);
            }
        }
    }
}
