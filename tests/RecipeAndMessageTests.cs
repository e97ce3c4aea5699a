/*
 * Checks three things: recipe loading from XML files, publication of queued messages on the
 * notification service's Process channel, and removal by content in a command repository. Recipe
 * XML is written to temp files and read back through one generic reader per recipe type. Messages
 * are added to the shared repository instance and observed through a channel listener. The
 * repository test builds its own instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Cimetrix.CimControlFramework.Notifications;
using Cimetrix.Library;
using TALTALOR.Common.Base.Messages;
using TALTALOR.Common.Configure;
using TALTALOR.Common.Recipes;
using TALTALOR.Common.Recipes.Stress;
using Xunit;

public class RecipeAndMessageTests
{
    /// <summary>
    /// Writes the XML to a fresh temp file and returns its path, since the readers take file paths
    /// rather than strings.
    /// </summary>
    private static string Write(string xml)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, xml);
        return path;
    }

    [Fact]
    public void ReadConfigFileLoadsEachRecipeKind()
    {
        // Attributes map to properties and nested elements to lists, and the enum values parse
        // from their names.
        FilmRecipe film = BaseBranch.ReadConfigFile<FilmRecipe>(Write(
            "<Recipe Creator=\"eng\" RecipeType=\"Blanket\"><MeasurePoints><MeasurePoint ProfileName=\"oxide\" CordX=\"1.5\" MeasureType=\"OCD\" /></MeasurePoints></Recipe>"));
        Assert.Equal("eng", film.Creator);
        Assert.Equal(RecipeType.Blanket, film.RecipeType);
        Assert.Equal("oxide", film.MeasurePoints[0].ProfileName);
        Assert.Equal(MeasureType.OCD, film.MeasurePoints[0].MeasureType);
        string changed = null;
        // Setting a property raises PropertyChanged with that property's name.
        film.PropertyChanged += (sender, e) => changed = e.PropertyName;
        film.EdgeExclusion = 3;
        Assert.Equal("EdgeExclusion", changed);

        StressRecipe stress = BaseBranch.ReadConfigFile<StressRecipe>(Write(
            "<Recipe Creator=\"eng\"><StressGaugePoint><StressPoint Id=\"3\" GaugePointX=\"2.5\" /></StressGaugePoint></Recipe>"));
        Assert.Equal(2.5, stress.StressGaugePoint[0].GaugePointX);

        AlignmentRecipes alignment = BaseBranch.ReadConfigFile<AlignmentRecipes>(Write("<Alignment LLCPixX=\"12.5\" WaferMapTrained=\"true\" />"));
        Assert.Equal(12.5, alignment.LLCPixX);
        Assert.True(alignment.WaferMapTrained);
    }

    [Fact]
    public void MessageRespositoryPublishesEachMessageOnTheProcessChannel()
    {
        var received = new BlockingCollection<string>();
        // The listener records method and data for each post on the Process channel. The blocking
        // collection lets the test wait up to 5 seconds for a post that arrives asynchronously.
        ServiceLocator<INotificationClientService, NotificationClientService>.Service.Listen("Process", (method, data) => received.Add(method + " " + data));
        MessageRespository.Instance.Add(new LoadWaferMessage { PPID = "P1" });

        string line;
        Assert.True(received.TryTake(out line, 5000));
        // The method is the message type name and the data is its JSON, with ProcessType at its
        // default of 0.
        Assert.Equal("LoadWaferMessage {\"PPID\":\"P1\",\"ProcessType\":0}", line);
        // The repository empties once the message has been posted.
        Host.WaitFor(() => MessageRespository.Instance.Size == 0);

        // A post that throws is tried again at the next wake-up, not at once.
        var posted = new List<DateTime>();
        ServiceLocator<INotificationClientService, NotificationClientService>.Service.Listen("Process", (method, data) =>
        {
            // Only posts carrying P2 are counted, so the earlier P1 message cannot change the
            // count.
            if (data.Contains("P2"))
            {
                posted.Add(DateTime.Now);
                if (posted.Count == 1) throw new InvalidOperationException("channel down");
            }
        });
        MessageRespository.Instance.Add(new LoadWaferMessage { PPID = "P2" });
        Host.WaitFor(() => posted.Count == 2);
        Assert.InRange((posted[1] - posted[0]).TotalMilliseconds, 300, 5000);
    }

    [Fact]
    public void CommandRepositoryRemovesTheFirstEqualContent()
    {
        var repository = new CommandRepository<LoadWaferMessage>();
        var first = new LoadWaferMessage { PPID = "1" };
        var second = new LoadWaferMessage { PPID = "2" };
        var third = new LoadWaferMessage { PPID = "1" };
        // Null is refused with false rather than added.
        Assert.False(repository.Add(null));
        repository.Add(first);
        repository.Add(second);
        repository.Add(third);

        // Remove matches by content, not by reference: a new message with PPID 1 removes first,
        // the earliest equal entry, and leaves third in place.
        Assert.True(repository.Remove(new LoadWaferMessage { PPID = "1" }));
        Assert.Same(second, repository.First());
        Assert.True(repository.Remove(second));
        Assert.Same(third, repository.First());
        // Removing an entry that is already gone returns false.
        Assert.False(repository.Remove(second));
        repository.RemoveAll();
        Assert.Null(repository.First());
    }
}
