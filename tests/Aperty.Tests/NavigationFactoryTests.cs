using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Mediators;
using Common.Web.Licensing;
using FenteNo.DAM.Core.Logics;
using FenteNo.UI.ViewModels.Trial;
using Xunit;
using static Aperty.Tests.SmallPartsTests;

namespace Aperty.Tests;

[Collection("IOContainer")]
public class NavigationFactoryTests
{
    /// <summary>
    /// The overdue-subscription notice: closing it goes on to the first screen for a user with a
    /// licence; the licence server refuses, so here it closes the program instead.
    /// </summary>
    [Fact]
    public void ClosingTheOverdueNoticeGoesOnOnlyWithALicence()
    {
        var commands = new DAMCommandMediatorContainer();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
        int closes = 0;
        commands.FilesCommands.Close.ActionExecute = () => closes++;
        var navigation = Fake<INavigationModel>.Create();

        new SubscriptionOverdueViewModel(navigation.Object, new LicenseChecker()).Close.Execute();

        Assert.Equal(1, closes);
        Assert.Equal(0, navigation.Count("SetFirstActivatedView"));

        var licensed = Fake<ILicenseChecker>.Create().Returns("IsUserHasLicense", true);
        new SubscriptionOverdueViewModel(navigation.Object, licensed.Object).Close.Execute();

        Assert.Equal(1, closes);
        Assert.Equal(1, navigation.Count("SetFirstActivatedView"));
    }
}
