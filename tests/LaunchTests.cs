/*
 * Checks what a launch sets up: the home screen, its login car and saved counters, and a one-time
 * report posted to a local HTTP listener. Play.Launch rebuilds the scene and singletons but keeps
 * PlayerPrefs, so a second launch shows what happens only on the first.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Game.CrazyBus.Scripts;
using UnityEngine;
using Xunit;

namespace CrazyBus.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchOpensTheHomeScreen()
        {
            Play.Fresh();
            PlayerPrefs.SetInt("coin", 120);
            PlayerPrefs.SetInt("currentSkin", 7);
            // Day modulo 28 plus one never equals today's day (day 28 gives 1, day 10 gives 11),
            // so the saved total belongs to another day and launch resets it to today with 0.
            PlayerPrefs.SetString("totalPeopleToday", DateTime.Now.Day % 28 + 1 + "|30");
            InitGame game = Play.Launch();
            Play.Run(0.05f);

            Assert.True(game.shouye.activeSelf);
            Assert.False(game.map.activeSelf || game.map2.activeSelf || game.map3.activeSelf);
            Assert.Equal(game.shouye.transform.Find("Camera").position.z, game.shadow.transform.position.z);
            Assert.Equal("120", Play.View("LoginUI").GetChild("coin").text);
            Assert.Equal(DateTime.Now.Day + "|0", PlayerPrefs.GetString("totalPeopleToday"));
            Assert.Equal(1, PlayerPrefs.GetInt("totalLogin"));
            AudioSource music = AudioManager.instance.GetComponent<AudioSource>();
            Assert.True(music.isPlaying && music.clip.name == "bgm1");
            Assert.NotNull(game.shouye.transform.Find("03/human").GetComponent<Animator>().state);

            // Exactly one login car is expected, its name carrying a " 1" suffix, using the car3_g
            // material when currentSkin is 7.
            GameObject car = Play.Objects(g => g.name.StartsWith("Car5Login")).Single();
            Assert.Equal("Car5Login 1", car.name);
            Assert.Equal("car3_g", car.transform.Find("Dummy004/Dummy002/zcar002").GetComponent<MeshRenderer>().material.name);
            // It starts beyond z -4 and after one second has driven to z -0.039 and fired its
            // animator trigger.
            Assert.True(car.transform.position.z < -4);
            Assert.Null(car.GetComponent<Animator>().trigger);
            Play.Run(1);
            Assert.Equal(-0.039f, car.transform.position.z, 3);
            Assert.Equal("New Trigger", car.GetComponent<Animator>().trigger);

            // A second launch with the same saved data leaves totalLogin at 1.
            Play.Launch();
            Assert.Equal(1, PlayerPrefs.GetInt("totalLogin"));
        }

        [Fact]
        public async Task FirstLaunchReportsOnce()
        {
            // Binding to port 0 lets the system choose a free loopback port, which is freed again
            // and then served by the HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();

            Play.Fresh();
            // The wait for a request starts before launch so the report cannot arrive unheard; it
            // must come within ten seconds.
            Task<HttpListenerContext> first = server.GetContextAsync();
            Play.Launch(url);
            Assert.Same(first, await Task.WhenAny(first, Task.Delay(10000)));
            // The body is URL-decoded before it is searched for the name, device id, level, people
            // total and package fields.
            string report = WebUtility.UrlDecode(new StreamReader((await first).Request.InputStream).ReadToEnd());
            (await first).Response.Close();
            Assert.Contains("name=" + PlayerPrefs.GetString("name"), report);
            Assert.Contains("imei=" + SystemInfo.deviceUniqueIdentifier, report);
            Assert.Contains("level=0", report);
            Assert.Contains("totalPeople=0", report);
            Assert.Contains("package=" + Application.identifier, report);

            // The second launch must send nothing for 1.5 seconds, so the report goes out once
            // only.
            Task<HttpListenerContext> second = server.GetContextAsync();
            Play.Launch(url);
            Assert.NotSame(second, await Task.WhenAny(second, Task.Delay(1500)));
        }
    }
}
