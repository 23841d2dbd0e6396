/*
 * Renders a devices link and one list item per served device number, read afresh from
 * DeviceManager on each render. It subscribes to the shared refresh service on start and
 * unsubscribes on dispose, so a change made on any connection redraws this menu.
 */
using Alpaca.Alnitak.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace Alpaca.Alnitak.Shared
{
    public class NavMenu : ComponentBase, IDisposable
    {
        [Inject] private MenuRefreshService menuRefresh { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "nav");
            builder.AddMarkupContent(1, "<a href=\"devices\">Devices</a>\r\n    ");
            builder.OpenElement(2, "ul");
            // GetKeys hands back a copy, so another connection adding or removing mid-render
            // cannot disturb this loop.
            foreach (int key in DeviceManager.GetKeys())
            {
                builder.OpenElement(3, "li");
                builder.AddContent(4, "Alnitak ");
                builder.AddContent(5, key);
                builder.CloseElement(); // li
            }
            builder.CloseElement(); // ul
            builder.CloseElement(); // nav
        }

        protected override void OnInitialized()
        {
            menuRefresh.RefreshRequested += Refresh;
            base.OnInitialized();
        }

        // The event may come from another connection's thread.
        private void Refresh()
        {
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            // Without this the singleton service would keep the disposed menu alive and keep
            // calling it.
            menuRefresh.RefreshRequested -= Refresh;
        }
    }
}
