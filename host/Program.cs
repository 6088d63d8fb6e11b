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
			Uri address = new Uri("http://localhost:8733/ProductTransferService");
			ServiceHost host = new ServiceHost(typeof(ProductTransferService), address);
			host.Open();
			Console.WriteLine("ProductTransferService is listening at " + address);
			Console.WriteLine("Press Enter to stop.");
			Console.ReadLine();
			host.Close();
		}
	}
}
