/*
 * Defines WCF contracts and a service for product orders. ProductOrderRequest sends order number,
 * date and product as SOAP headers and the sender and receivers in the body. CompleteOrderProcess
 * adds up each receiver's requested count and replies with a ProductOrderResponse that carries the
 * total in a header and a picture read from the working directory. RunProcess works on raw Message
 * objects: it reads a Product array from the body, raises each list price by 1 and returns the
 * array under the "ReplyAction" action. Each data contract uses its own XML namespace.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;
using System.Net.Security;
using System.Xml.Schema;
using System.IO;


namespace ProductTransferLib
{
	[DataContract(Namespace = "http://Northwind/ProductTransferService/Sender")]
	public class Sender
	{
		int senderID;
		string name;
		CustomerNumber number;

		[DataMember]
		public int SenderId
		{
			get { return senderID; }
			set { senderID = value; }
		}

		[DataMember]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[DataMember]
		public CustomerNumber SenderNumber
		{
			get { return number; }
			set { number = value; }
		}
	}

	/// <summary>
	/// Only OrderdProductCount goes out as a SOAP header; status, date and picture bytes form the
	/// body.
	/// </summary>
	[MessageContract]
	public class ProductOrderResponse
	{
		RequestStatus status;
		DateTime processDate;
		byte[] orderPicture;
		int orderdProductCount;

		[MessageBodyMember]
		public RequestStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		[MessageBodyMember]
		public DateTime ProcessDate
		{
			get { return processDate; }
			set { processDate = value; }
		}

		[MessageBodyMember]
		public byte[] OrderPicture
		{
			get { return orderPicture; }
			set { orderPicture = value; }
		}

		[MessageHeader]
		public int OrderdProductCount
		{
			get { return orderdProductCount; }
			set { orderdProductCount = value; }
		}
	}

	[MessageContract]
	public class ProductOrderRequest
	{
		Guid orderNumber;
		DateTime orderDate;
		Product orderedProduct;
		Sender orderSender;
		Receiver[] receivers;

		[MessageHeader]
		public Guid OrderNumber
		{
			get { return orderNumber; }
			set { orderNumber = value; }
		}

		[MessageHeader]
		public DateTime OrderDate
		{
			get { return orderDate; }
			set { orderDate = value; }
		}

		[MessageHeader]
		public Product OrderedProduct
		{
			get { return orderedProduct; }
			set { orderedProduct = value; }
		}

		/// <summary>
		/// ProtectionLevel.None leaves this body part unsigned and unencrypted, even when the
		/// binding protects the other parts of the message.
		/// </summary>
		[MessageBodyMember(ProtectionLevel = ProtectionLevel.None)]
		public Sender OrderSender
		{
			get { return orderSender; }
			set { orderSender = value; }
		}

		[MessageBodyMember]
		public Receiver[] Receivers
		{
			get { return receivers; }
			set { receivers = value; }
		}
	}

	[DataContract(Namespace = "http://Northwind/ProductTransferService/Product")]
	public class Product
	{
		int productID;
		string name;
		double listPrice;
		DateTime orderDate;

		/// <summary>
		/// Explicit Order values fix the XML element sequence as ProductId, Name, ListPrice,
		/// OrderDate; without them the data contract serializer would order members alphabetically.
		/// </summary>
		[DataMember(Order = 0)]
		public int ProductId
		{
			get { return productID; }
			set { productID = value; }
		}

		[DataMember(Order = 1)]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[DataMember(Order = 2)]
		public double ListPrice
		{
			get { return listPrice; }
			set { listPrice = value; }
		}

		[DataMember(Order = 3)]
		public DateTime OrderDate
		{
			get { return orderDate; }
			set { orderDate = value; }
		}
	}

	/// <summary>
	/// Because CustomerNumber is a struct, SenderNumber and Receiver.Number hold copies. An unset
	/// value has Region '\0', Number 0 and LastName null.
	/// </summary>
	[DataContract(Namespace = "http://Northwind/ProductTransferService/CustomerNumber")]
	public struct CustomerNumber
	{
		char region;
		int number;
		string lastName;

		[DataMember]
		public char Region
		{
			get { return region; }
			set { region = value; }
		}

		[DataMember]
		public int Number
		{
			get { return number; }
			set { number = value; }
		}

		[DataMember]
		public string LastName
		{
			get { return lastName; }
			set { lastName = value; }
		}
	}

	[DataContract(Namespace = "http://Northwind/ProductTransferService/RequestStatus")]
	public enum RequestStatus
	{
		/// <summary>
		/// EnumMember makes each value serialize by its name, such as "Waiting".
		/// </summary>
		[EnumMember]
		Ok,
		[EnumMember]
		Error,
		[EnumMember]
		Waiting
	}

	public class ProductTransferService : IProductTransferService
	{
		public ProductOrderResponse CompleteOrderProcess(ProductOrderRequest request)
		{
			// With two receivers asking for 2 and 3 products, orderedCount ends at 5.
			int orderedCount = 0;
			// An empty or absent receiver array gives a count of 0.
			foreach (Receiver rec in request.Receivers ?? new Receiver[0])
				orderedCount += rec.RequestedProductCount;

			// ProcessDate is local server time. File.ReadAllBytes throws if the picture is
			// missing, so the whole call fails rather than returning a response with Status Error.
			return new ProductOrderResponse()
			{
				ProcessDate = DateTime.Now,
				Status = RequestStatus.Ok,
				OrderPicture = File.ReadAllBytes(Environment.CurrentDirectory + @"\XP_HDD.gif"),
				OrderdProductCount = orderedCount
			};
		}

		public Message RunProcess(Message request)
		{
			// GetBody consumes the message body, so request cannot be read a second time after
			// this.
			Product[] inProducts = request.GetBody<Product[]>();
			Product[] products = new Product[inProducts.Length];

			for (int i = 0; i < inProducts.Length; i++)
			{
				// The received Product objects are changed in place and the new array holds the
				// same references; for example, a ListPrice of 9.5 goes back as 10.5.
				inProducts[i].ListPrice += 1;
				products[i] = inProducts[i];
			}

			// Reusing request.Version keeps the reply's envelope and addressing version matching
			// the incoming message, and "ReplyAction" matches the contract's ReplyAction.
			return Message.CreateMessage(request.Version, "ReplyAction", products);
		}
	}

	[DataContract(Namespace = "http://Northwind/ProductTransferService/Receiver")]
	public class Receiver
	{
		int receiverID;
		string name;
		CustomerNumber number;
		int requestedProductCount;

		[DataMember]
		public int ReceiverId
		{
			get { return receiverID; }
			set { receiverID = value; }
		}

		[DataMember]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[DataMember]
		public CustomerNumber Number
		{
			get { return number; }
			set { number = value; }
		}

		[DataMember]
		public int RequestedProductCount
		{
			get { return requestedProductCount; }
			set { requestedProductCount = value; }
		}
	}

	[ServiceContract(Namespace = "http://Northwind/ProductTransferService", Name = "ProductTransferService")]
	public interface IProductTransferService
	{
		[OperationContract]
		ProductOrderResponse CompleteOrderProcess(ProductOrderRequest request);

		/// <summary>
		/// Fixed Action and ReplyAction strings let WCF send any incoming message with action
		/// "RequestAction" to this untyped operation.
		/// </summary>
		[OperationContract(Action = "RequestAction", ReplyAction = "ReplyAction")]
		Message RunProcess(Message request);
	}
}
