/*
 * Each test gets a fresh service from the field initializer, which runs before the constructor
 * redirects the console, and drops that service in Dispose. Because the stub runs handlers inside
 * Post, a reply can be read straight from the returned port's Messages.
 */
using Microsoft.Dss.ServiceModel.Dssp;
using Microsoft.Dss.ServiceModel.DsspServiceBase;
using NormeNo.GetVariableExample;
using NormeNo.Proxy;
using Xunit;

// each test drops its service, as the console and the camera are shared
public class GetVariableExampleTests : IDisposable
{
    GetVariableExampleOperations _port = (GetVariableExampleOperations)DsspServiceBase.Create(typeof(GetVariableExampleService));
    StringWriter _console = new StringWriter();

    public GetVariableExampleTests()
    {
        Console.SetOut(_console);
    }

    public void Dispose()
    {
        _port.DsspDefaultDrop();
    }

    [Fact]
    public void FramesPrintTheirCentreOfGravity()
    {
        // Nonzero pixels sit at flat indices 1 and 5 of the 3-wide frame, so x = 3, y = 1 and
        // count = 2, and integer division gives 1,0. The all-zero frame has count 0, so no COG
        // variables are set.
        InterfaceOperations.Capture(new int[,] { { 0, 9, 0 }, { 0, 0, 9 } });
        InterfaceOperations.Capture(new int[2, 2]);
        Assert.Equal("COG: 1,0\nCould not query webcam frame\n", _console.ToString());
    }

    [Fact]
    public void GetAnswersTheState()
    {
        Assert.IsType<GetVariableExampleState>(_port.Get().Messages.Dequeue());
    }

    [Fact]
    public void LookupNamesTheContract()
    {
        Assert.Equal(NormeNo.GetVariableExample.Contract.Identifier, ((LookupResponse)_port.DsspDefaultLookup().Messages.Dequeue()).Contract);
    }

    [Fact]
    public void DropStopsTheService()
    {
        Assert.IsType<DefaultDropResponseType>(_port.DsspDefaultDrop().Messages.Dequeue());
        Assert.Empty(_port.Get().Messages);
        InterfaceOperations.Capture(new int[,] { { 1 } });
        Assert.Equal("", _console.ToString());
    }
}
