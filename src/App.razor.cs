/*
 * Builds the full HTML page: a fixed head with charset, base path, title and the bundled
 * stylesheet, then a body holding the Routes component and the Blazor script that links the page
 * to the server.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Alpaca.Alnitak
{
    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<!DOCTYPE html>\r\n");
            builder.OpenElement(1, "html");
            builder.AddMarkupContent(2, "<head><meta charset=\"utf-8\" /><base href=\"/\" /><title>Alnitak</title><link rel=\"stylesheet\" href=\"Alpaca.Alnitak.styles.css\" /></head>\r\n");
            builder.OpenElement(3, "body");
            builder.OpenComponent<Routes>(4);
            // Interactive server mode is set on Routes alone, so everything under the router runs
            // over the live connection.
            builder.AddComponentRenderMode(RenderMode.InteractiveServer);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "<script src=\"_framework/blazor.web.js\"></script>");
            builder.CloseElement(); // body
            builder.CloseElement(); // html
        }
    }
}
