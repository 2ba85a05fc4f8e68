using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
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

            new ServerConfigLoadUtils().GetServerConfig(WWWFormUtils.GetMainForm(), ok => answer = ok);
            Assert.True(Engine.RunUntil(() => answer != null, 30));
            Assert.False(answer.Value);
            Assert.Null(data.SourceData);
            Assert.False(data.ProcessData.GetMainConfig);

            string request = null;
            var listener = new HttpListener();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
            Task.Run(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                request = ctx.Request.Url.AbsolutePath + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes("{\"code\":0,\"data\":{\"ItemQueue\":\"COIN,HINT\",\"EventShow\":true}}");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            });
            try
            {
                answer = null;
                new ServerConfigLoadUtils().GetServerConfig(WWWFormUtils.GetMainForm(), ok => answer = ok);
                Assert.True(Engine.RunUntil(() => answer != null, 300));
            }
            finally
            {
                listener.Stop();
            }

            Assert.True(answer.Value);
            Assert.Equal("COIN,HINT", data.SourceData.ItemQueue);
            Assert.True(data.SourceData.EventShow);
            Assert.True(data.ProcessData.GetMainConfig);
            Assert.StartsWith("/api/wordMania/initConfig ", request);
            Assert.Contains("configName=AdsConfig", request);
        }

        [Fact]
        public void AnOrganicNewPlayerGetsWordGroupAOrBOnce()
        {
            GD.Start();
            DataManager data = AppFacade.Instance.AddManager<DataManager>("DataManager");
            Assert.True(WordStockUtils.CheckPlayerIsOrganic());
            Assert.Equal(Const.DefaultWordGroups, data.PlayerData.PlayerWordGroup);

            WordStockUtils.HandlePlayerWordGroup();
            string group = data.PlayerData.PlayerWordGroup;
            Assert.Contains(group, new[] { "A", "B" });

            for (int i = 0; i < 20; i++)
            {
                WordStockUtils.HandlePlayerWordGroup();
                Assert.Equal(group, data.PlayerData.PlayerWordGroup);
            }
        }
    }
}
