/*
 * Calls a SOAP 1.1 web service over HTTP and checks its XML answers against fixed expected data,
 * and for orders also against rows read straight from PostgreSQL. Each test builds a request
 * through Call or Result and reads fields with Value, comparing them as text or as cast numbers.
 * Rows runs one-parameter queries to cross-check what SetOrder stored. All tests share one
 * HttpClient and need the service on the local port and the database named by PG_CONNECTION to be
 * running and seeded.
 */
namespace MicroStore.Tests {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Net.Http;
  using System.Text;
  using System.Xml.Linq;
  using Npgsql;
  using Xunit;

  /// <summary>
  /// Calls Dealing.asmx with SOAP 1.1, as its users do, and checks the answers against db/MicroStore.sql.
  /// </summary>
  public class DealingTests {
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    /// <summary>
    /// Every element under the SOAP body, in requests and answers, lives in this namespace, and
    /// Call also builds the SOAPAction header from it.
    /// </summary>
    static readonly XNamespace Ns = "http://retail-service.example/webservices/dealing/";
    static readonly HttpClient Http = new HttpClient();

    /// <summary>
    /// Wraps the arguments in an element named after the method inside Envelope and Body, posts it,
    /// and returns the single child of the answer's Body. That child is either the method's
    /// Response element or a soap:Fault, and Single throws if the body has zero or several
    /// children.
    /// </summary>
    static XElement Call(string method, params XElement[] arguments) {
      var envelope = new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Ns + method, arguments)));
      var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:8080/Dealing.asmx") {
        Content = new StringContent(envelope.ToString(), Encoding.UTF8, "text/xml")
      };
      // SOAP 1.1 names the operation by namespace plus method, and the surrounding quotes are part
      // of the header value.
      request.Headers.Add("SOAPAction", "\"" + Ns + method + "\"");
      // The blocking Send and .Result finish the whole exchange before parsing, and a body that is
      // not XML makes Parse throw.
      var answer = XDocument.Parse(Http.Send(request).Content.ReadAsStringAsync().Result);
      return answer.Root.Element(Soap + "Body").Elements().Single();
    }

    /// <summary>
    /// Yields null when the response has no element named after the method with a Result suffix, as
    /// on a Fault or an empty result.
    /// </summary>
    static XElement Result(string method, params XElement[] arguments) {
      return Call(method, arguments).Element(Ns + method + "Result");
    }

    /// <summary>
    /// The content may be a plain value or nested elements, as with the OrderItem list.
    /// </summary>
    static XElement Arg(string name, params object[] content) {
      return new XElement(Ns + name, content);
    }

    /// <summary>
    /// The explicit string cast turns a missing element into null instead of throwing.
    /// </summary>
    static string Value(XElement element, string name) {
      return (string)element.Element(Ns + name);
    }

    static List<string> Rows(string sql, object parameter) {
      using (var db = new NpgsqlConnection(Environment.GetEnvironmentVariable("PG_CONNECTION"))) {
        db.Open();
        var command = new NpgsqlCommand(sql, db);
        command.Parameters.AddWithValue("p", parameter);
        var rows = new List<string>();
        using (var reader = command.ExecuteReader()) {
          while (reader.Read()) rows.Add(reader.GetString(0));
        }
        return rows;
      }
    }

    [Fact]
    public void GetProceedsSumsSalesByGroupAndMonth() {
      var proceeds = Result("GetProceeds", Arg("dtStart", "2002-01-01T00:00:00"), Arg("dtEnd", "2002-12-31T00:00:00"))
        .Elements(Ns + "Proceed").ToList();
      Assert.Equal(3, proceeds.Count);
      var bread = proceeds.Single(p => Value(p, "Category") == "パン" && Value(p, "Month") == "1");
      Assert.Equal(new[] { "20代", "女性", "ベーカリー", "食品", "新宿区", "2002" },
        new[] { "Age", "Sex", "Section", "Group", "City", "Year" }.Select(name => Value(bread, name)));
      Assert.Equal(842m, (decimal)bread.Element(Ns + "Sales"));
      Assert.Equal(4.0, (double)bread.Element(Ns + "Count"));
    }

    [Fact]
    public void GetProceedsByCategoryGivesOneCategoryByDayAndProduct() {
      var proceeds = Result("GetProceedsByCategory", Arg("dtStart", "2002-01-15T00:00:00"),
        Arg("dtEnd", "2002-12-31T00:00:00"), Arg("strCategory", "パン")).Elements(Ns + "Proceed");
      // Sales is formatted with no decimals, so a stored 198.00 compares as 198.
      Assert.Equal(new[] { "2002-01-20T00:00:00 山型食パン 198 1", "2002-02-05T00:00:00 山型食パン 594 3" },
        proceeds.Select(p => $"{Value(p, "AtDate")} {Value(p, "ProductName")} {(decimal)p.Element(Ns + "Sales"):0} {Value(p, "Count")}"));
    }

    [Fact]
    public void GetProductGivesItsClassAndMaker() {
      var product = Result("GetProduct", Arg("strProductName", "煎茶ボトル"));
      Assert.Equal(new[] { "3", "2", "みどり", "茶", "緑茶", "飲料", "みどり飲料", "20001", "150", "true", "true", "24", "60", "7", "0.55" },
        new[] { "Id", "ClassId", "BrandName", "Category", "SubCategory", "Section", "MakerName", "Number", "RetailPrice",
          "RecycledPack", "LowFat", "CountPerCase", "CaseCountPerPalette", "Width", "Weight" }
          .Select(name => name == "RetailPrice" ? ((decimal)product.Element(Ns + name)).ToString("0") : Value(product, name)));
    }

    [Fact]
    public void GetShopsGivesEveryShop() {
      var shops = Result("GetShops").Elements(Ns + "Shop");
      Assert.Equal(new[] { "1 新宿店 東京都新宿区西新宿1-1-1 田中次郎 true", "2 梅田店 大阪府大阪市北区梅田3-3-3 高橋三郎 false" },
        shops.Select(s => $"{Value(s, "Id")} {Value(s, "Name")} {Value(s, "Address")} {Value(s, "ManagerName")} {Value(s, "HasAtm")}"));
    }

    [Fact]
    public void SetOrderStoresTheOrderAndItsLines() {
      // The new order ID arrives as text and is parsed through decimal, then narrowed to int.
      var id = (int)(decimal)Result("SetOrder", Arg("intShopId", 2), Arg("strPersonName", "山田太郎"),
        Arg("orderItems", new XElement(Ns + "OrderItem", Arg("Id", 1), Arg("Count", 5)),
          new XElement(Ns + "OrderItem", Arg("Id", 3), Arg("Count", 2))),
        Arg("dtDate", "2002-03-01T10:30:00"));
      Assert.Equal(new[] { "2 山田太郎 2002-03-01 10:30:00 1x5", "2 山田太郎 2002-03-01 10:30:00 3x2" },
        Rows("SELECT concat_ws(' ', 店舗ID, 担当者名, 日時, 製品ID || 'x' || 数量) FROM 発注 NATURAL JOIN 発注製品 " +
          "WHERE 発注ID = @p ORDER BY 製品ID", id));
    }

    [Fact]
    public void SetOrderWithAnUnknownProductStoresNothing() {
      var answer = Call("SetOrder", Arg("intShopId", 1), Arg("strPersonName", "取消次郎"),
        Arg("orderItems", new XElement(Ns + "OrderItem", Arg("Id", 1), Arg("Count", 1)),
          new XElement(Ns + "OrderItem", Arg("Id", 99), Arg("Count", 1))),
        Arg("dtDate", "2002-03-02T00:00:00"));
      // Product 99 makes the call fault, and no order row may remain under that person name, so
      // the header insert was not kept either.
      Assert.Equal(Soap + "Fault", answer.Name);
      Assert.Empty(Rows("SELECT 担当者名 FROM 発注 WHERE 担当者名 = @p", "取消次郎"));
      // Leaving out orderItems must fault as well.
      var noItems = Call("SetOrder", Arg("intShopId", 1), Arg("strPersonName", "取消次郎"), Arg("dtDate", "2002-03-02T00:00:00"));
      Assert.Equal(Soap + "Fault", noItems.Name);
      // After both failed calls, no session on the microstore database may be left idle inside an
      // open transaction.
      Assert.Empty(Rows("SELECT state FROM pg_stat_activity WHERE datname = @p AND state = 'idle in transaction'", "microstore"));
    }

    [Fact]
    public void GetMakersGivesEveryMaker() {
      var makers = Result("GetMakers").Elements(Ns + "Maker");
      Assert.Equal(new[] { "1 さくら食品 http://sakura.example/ 佐藤一郎 info@sakura.example",
          "2 みどり飲料 http://midori.example/ 鈴木花子 info@midori.example" },
        makers.Select(m => $"{Value(m, "Id")} {Value(m, "Name")} {Value(m, "Url")} {Value(m, "ContactName")} {Value(m, "MailAddress")}"));
    }

    [Fact]
    public void GetMakerGivesOneMakerWithItsUrl() {
      var maker = Result("GetMaker", Arg("intId", 2));
      Assert.Equal(new[] { "2", "みどり飲料", "http://midori.example/", "06-2222-2222" },
        new[] { "Id", "Name", "Url", "Phone" }.Select(name => Value(maker, name)));
    }

    [Fact]
    public void NoMatchGivesNullOrDefaults() {
      // A year without sales returns no Result element, so Result gives null.
      Assert.Null(Result("GetProceeds", Arg("dtStart", "2003-01-01T00:00:00"), Arg("dtEnd", "2003-12-31T00:00:00")));
      var product = Result("GetProduct", Arg("strProductName", "存在しない製品"));
      // An unknown product still comes back as an element, with no Name and an Id of 0.
      Assert.Equal(new[] { null, "0" }, new[] { "Name", "Id" }.Select(name => Value(product, name)));
      Assert.Equal("0", Value(Result("GetMaker", Arg("intId", 99)), "Id"));
    }
  }
}
