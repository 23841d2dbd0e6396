using Alpaca.Alnitak.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace Alpaca.Alnitak
{
    /// <summary>
    /// The router, in a component of its own so that App can give it the interactive render mode.
    /// </summary>
    public class Routes : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Router>(0);
            builder.AddComponentParameter(1, nameof(Router.AppAssembly), typeof(Program).Assembly);
            builder.AddComponentParameter(2, nameof(Router.Found), (RenderFragment<RouteData>)(routeData => found =>
            {
                found.OpenComponent<RouteView>(3);
                found.AddComponentParameter(4, nameof(RouteView.RouteData), routeData);
                found.AddComponentParameter(5, nameof(RouteView.DefaultLayout), typeof(MainLayout));
                found.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
