using System;
using System.ServiceModel;
using ProductTransferLib;

namespace ProductTransferHost
{
	/// <summary>
	/// A self-host example that does the part of the host which loads this service library.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			ServiceHost host = new ServiceHost(typeof(ProductTransferService), new Uri("http://localhost:8733/ProductTransferService"));
			host.Open();
			Console.WriteLine("ProductTransferService is listening at http://localhost:8733/ProductTransferService");
			Console.WriteLine("Press Enter to stop.");
			Console.ReadLine();
			host.Close();
		}
	}
}
