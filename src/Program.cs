/*
 * Starts the web host. It registers Razor components with interactive server support, toast
 * messages and one shared refresh service, then serves static assets, checks antiforgery tokens
 * and maps App as the root component.
 */
using Alpaca.Alnitak.Data;
using Blazored.Toast;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Alpaca.Alnitak
{
    public class Program
    {
        public static void Main(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Services.AddRazorComponents().AddInteractiveServerComponents();
            builder.Services.AddBlazoredToast();
            // One device list for the whole program, so one service tells every connection.
            builder.Services.AddSingleton<MenuRefreshService>();

            WebApplication app = builder.Build();
            app.MapStaticAssets();
            app.UseAntiforgery();
            // This enables the InteractiveServer mode that App puts on Routes.
            app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
            app.Run();
        }
    }
}
