/*
 * Tests host ProductTransferService in-process through one shared xUnit class fixture and call it
 * over a BasicHttpBinding channel. One test sends a SOAP 1.1 message whose body is a product
 * array, then checks the reply's action and the raised prices. Two tests call
 * CompleteOrderProcess: one with three receivers, one with no receivers.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Xunit;

namespace ProductTransferLib.Tests
{
	/// <summary>
	/// Opens one ServiceHost the way the self-host example does, on its own localhost port, for all the tests.
	/// </summary>
	public class ServiceHostFixture : IDisposable
	{
		/// <summary>
		/// Port 8734 differs from the self-host example's 8733, so both can listen at the same
		/// time.
		/// </summary>
		public const string Address = "http://localhost:8734/ProductTransferService";

		ServiceHost host;

		public ChannelFactory<IProductTransferService> Factory { get; private set; }

		public ServiceHostFixture()
		{
			host = new ServiceHost(typeof(ProductTransferService), new Uri(Address));
			// The host opens once in the constructor, before any test creates a channel to this
			// address.
			host.Open();
			Factory = new ChannelFactory<IProductTransferService>(new BasicHttpBinding(), new EndpointAddress(Address));
		}

		public void Dispose()
		{
			// The factory closes before the host, so its channels are shut down while the service
			// still listens.
			Factory.Close();
			host.Close();
		}
	}

	public class ProductTransferServiceTests : IClassFixture<ServiceHostFixture>
	{
		IProductTransferService client;

		public ProductTransferServiceTests(ServiceHostFixture fixture)
		{
			// xUnit builds this class anew for each test, so each test gets its own channel from
			// the shared factory.
			client = fixture.Factory.CreateChannel();
		}

		[Fact]
		public void RunProcessRaisesEachListPriceByOne()
		{
			Product[] products = new Product[]
			{
				new Product() { ProductId = 1, Name = "Disk", ListPrice = 9.5 },
				new Product() { ProductId = 2, Name = "Fan", ListPrice = 20 },
				new Product() { ProductId = 3, Name = "Cable", ListPrice = 0 }
			};
			Message request = Message.CreateMessage(MessageVersion.Soap11, "RequestAction", products);

			Message reply = client.RunProcess(request);

			Assert.Equal("ReplyAction", reply.Headers.Action);
			Product[] replied = reply.GetBody<Product[]>();
			Assert.Equal(new[] { 1, 2, 3 }, replied.Select(p => p.ProductId));
			// Each price goes up by exactly one: 9.5 becomes 10.5, 20 becomes 21, 0 becomes 1.
			Assert.Equal(new[] { 10.5, 21, 1 }, replied.Select(p => p.ListPrice));
		}

		[Fact]
		public void CompleteOrderProcessCountsTheReceiversAndSendsThePicture()
		{
			ProductOrderRequest request = new ProductOrderRequest()
			{
				OrderNumber = Guid.NewGuid(),
				OrderDate = DateTime.Now,
				OrderedProduct = new Product() { ProductId = 1, Name = "Disk", ListPrice = 9.5 },
				OrderSender = new Sender() { SenderId = 7, Name = "Anna" },
				Receivers = new Receiver[]
				{
					new Receiver() { ReceiverId = 1, RequestedProductCount = 3 },
					new Receiver() { ReceiverId = 2, RequestedProductCount = 4 },
					new Receiver() { ReceiverId = 3, RequestedProductCount = 12 }
				}
			};

			ProductOrderResponse response = client.CompleteOrderProcess(request);

			Assert.Equal(RequestStatus.Ok, response.Status);
			// The expected count is the sum of the requested counts: 3 + 4 + 12 = 19.
			Assert.Equal(19, response.OrderdProductCount);
			// XP_HDD.gif must be in the test's working directory, or ReadAllBytes throws.
			Assert.Equal(File.ReadAllBytes("XP_HDD.gif"), response.OrderPicture);
		}

		[Fact]
		public void CompleteOrderProcessWithoutReceiversCountsNothing()
		{
			// Receivers and OrderedProduct stay null, and the test expects a count of 0.
			ProductOrderRequest request = new ProductOrderRequest()
			{
				OrderNumber = Guid.NewGuid(),
				OrderDate = DateTime.Now,
				OrderSender = new Sender() { SenderId = 7, Name = "Anna" }
			};

			ProductOrderResponse response = client.CompleteOrderProcess(request);

			Assert.Equal(RequestStatus.Ok, response.Status);
			Assert.Equal(0, response.OrderdProductCount);
		}
	}
}
