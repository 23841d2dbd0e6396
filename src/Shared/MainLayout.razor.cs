/*
 * Lays out every routed page: the toast host first, so toasts from any page can show, then the
 * device menu, then the page's own content inside a main element.
 */
using Blazored.Toast;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Alpaca.Alnitak.Shared
{
    public class MainLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BlazoredToasts>(0);
            builder.CloseComponent();
            builder.OpenComponent<NavMenu>(1);
            builder.CloseComponent();
            builder.OpenElement(2, "main");
            builder.AddContent(3, Body);
            builder.CloseElement(); // main
        }
    }
}
