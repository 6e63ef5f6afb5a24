// Stand-in for the game's leaderboard server behind http://scores.example/vr/score.php (a game's
// server is not rebuilt): it answers the two form posts that enginescript makes. Scores live in memory.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class ScoreServer
{
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>A post with insert, myscore and nickname stores the score; every post answers the best five.</summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        var scores = new List<(int score, string nick)>();
        app.MapPost("/vr/score.php", (HttpRequest request) =>
        {
            var form = request.Form;
            lock (scores)
            {
                if (form.ContainsKey("insert"))
                {
                    if (string.IsNullOrEmpty(form["nickname"])) return Results.Json(new { error = "no nickname" });
                    if (!int.TryParse(form["myscore"], out var score)) return Results.Json(new { error = "the score is not a whole number" });
                    scores.Add((score, form["nickname"]));
                }
                return Results.Json(new { ladder = scores.OrderByDescending(s => s.score).Take(5).Select(s => new { s.score, s.nick }) });
            }
        });
        return app;
    }
}
