// Stand-in for the DSS host: starts the service and hands the camera each plain PGM (P2) file named.
using Microsoft.Dss.ServiceModel.DsspServiceBase;
using NormeNo.GetVariableExample;
using NormeNo.Proxy;

class Program
{
    static void Main(string[] args)
    {
        DsspServiceBase.Create(typeof(GetVariableExampleService));
        foreach (string file in args)
        {
            string[] words = File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int width = int.Parse(words[1]);
            int[,] image = new int[int.Parse(words[2]), width];
            for (int i = 0; i < image.Length; i++)
            {
                image[i / width, i % width] = int.Parse(words[4 + i]);
            }
            InterfaceOperations.Capture(image);
        }
    }
}
