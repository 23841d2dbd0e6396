/*
 * Drives the devices page as a user would: it clicks Add, picks in the select, ticks the checkbox
 * and clicks Remove. It then checks the shared DeviceManager list, the select's options and value,
 * whether Remove is disabled, the toast text and the navigation menu.
 */
using Alpaca.Alnitak.Data;
using AngleSharp.Dom;
using Blazored.Toast;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;
using Xunit;

namespace Alpaca.Alnitak.Tests
{
    /// <summary>
    /// Renders /devices through Routes, as the program joins it, with the services Program
    /// registers. The device list is static, so these tests stay in one class and run one at a time.
    /// </summary>
    public class DevicesTests : BunitContext
    {
        public DevicesTests()
        {
            // xUnit builds a new instance for each test, so this cuts the static list back to
            // device 0 alone before every test; otherwise earlier tests would leave their devices
            // behind.
            foreach (int key in DeviceManager.GetKeys().Where(k => k != 0))
            {
                DeviceManager.RemoveInstance(key);
            }
            Services.AddBlazoredToast();
            Services.AddSingleton<MenuRefreshService>();
            // Navigating first makes the Router inside Routes show the devices page when a test
            // renders Routes.
            Services.GetRequiredService<NavigationManager>().NavigateTo("devices");
        }

        private static string[] Options(IRenderedComponent<Routes> page)
        {
            return page.FindAll("option").Select(o => o.TextContent).ToArray();
        }

        // Found by text, since each toast has a close button of its own.
        private static IElement Button(IRenderedComponent<Routes> page, string text)
        {
            return page.FindAll("button").Single(b => b.TextContent == text);
        }

        private static void TickAndRemove(IRenderedComponent<Routes> page)
        {
            page.Find("input[type=checkbox]").Change(true);
            // Ticking the checkbox is what enables Remove, so this fails if the tick had no
            // effect.
            Assert.False(Button(page, "Remove").HasAttribute("disabled"));
            Button(page, "Remove").Click();
        }

        [Fact]
        public void PageShowsBothSectionsAndNothingToRemoveWithOnlyDeviceZero()
        {
            IRenderedComponent<Routes> page = Render<Routes>();

            Assert.Equal(new[] { "Add additional Alnitak", "Remove existing Alnitak" },
                page.FindAll("legend").Select(l => l.TextContent));
            // Device 0 is not offered for removal, so with only it the select has no options.
            Assert.Empty(Options(page));
            Assert.True(Button(page, "Remove").HasAttribute("disabled"));
        }

        [Fact]
        public void AddListsEachNewDeviceAndSelectsTheNewest()
        {
            IRenderedComponent<Routes> page = Render<Routes>();

            Button(page, "Add").Click();
            Button(page, "Add").Click();

            Assert.Equal(new[] { "Alnitak 1", "Alnitak 2" }, Options(page));
            // After each Add the newly numbered device becomes the chosen one, here 2.
            Assert.Equal("2", page.Find("select").GetAttribute("value"));
            // The toast can render after the click returns, so this check retries until it appears
            // or times out.
            page.WaitForAssertion(() => Assert.Contains("New Alnitak Added!", page.Markup));
        }

        [Fact]
        public void RemoveTakesTheChosenDeviceAndClearsTheBox()
        {
            DeviceManager.AddNewInstance();
            DeviceManager.AddNewInstance();
            IRenderedComponent<Routes> page = Render<Routes>();
            Assert.Equal("2", page.Find("select").GetAttribute("value"));

            page.Find("select").Change("1");
            TickAndRemove(page);

            Assert.Equal(new[] { 0, 2 }, DeviceManager.GetKeys());
            Assert.Equal(new[] { "Alnitak 2" }, Options(page));
            // With 1 gone the select falls back to the only option left, 2, and Remove is disabled
            // again.
            Assert.Equal("2", page.Find("select").GetAttribute("value"));
            Assert.True(Button(page, "Remove").HasAttribute("disabled"));
            page.WaitForAssertion(() => Assert.Contains("Removed Alnitak!", page.Markup));

            // The numbers go on from the largest, so a removed number is not given again.
            Button(page, "Add").Click();
            Assert.Equal(new[] { 0, 2, 3 }, DeviceManager.GetKeys());
        }

        [Fact]
        public void RemoveRefusesDeviceZeroAndADeviceAlreadyGone()
        {
            IRenderedComponent<Routes> page = Render<Routes>();
            // With no device to choose, ticking and removing ends in the default-hub refusal toast
            // and leaves the list unchanged.
            TickAndRemove(page);
            Assert.Equal(new[] { 0 }, DeviceManager.GetKeys());
            page.WaitForAssertion(() => Assert.Contains("You cannont remove the default hub.", page.Markup));

            Button(page, "Add").Click();
            // Another connection removes device 1 while this page still has it chosen.
            DeviceManager.RemoveInstance(1);
            TickAndRemove(page);
            Assert.True(Button(page, "Remove").HasAttribute("disabled"));
            Assert.DoesNotContain("Removed Alnitak!", page.Markup);
        }

        [Fact]
        public void MenuOfEveryConnectionRedrawsAfterAddAndRemove()
        {
            IRenderedComponent<Routes> page = Render<Routes>();
            // Two renders in one test context share the singleton refresh service, standing in for
            // two browser connections.
            IRenderedComponent<Routes> other = Render<Routes>();

            Button(page, "Add").Click();
            // The other page's menu redraws only through the refresh event, so the check waits;
            // unlike the select, the menu lists device 0.
            other.WaitForAssertion(() => Assert.Equal(new[] { "Alnitak 0", "Alnitak 1" },
                other.FindAll("nav li").Select(l => l.TextContent)));

            TickAndRemove(page);
            other.WaitForAssertion(() => Assert.Equal(new[] { "Alnitak 0" },
                other.FindAll("nav li").Select(l => l.TextContent)));
        }
    }
}
