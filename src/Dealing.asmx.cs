/*
 * Provides a SOAP web service over a SQL Server sales database. The Dealing class answers read
 * requests for sales totals, products, shops and makers, and records orders, returning the plain
 * structs declared below. Every web method follows the same pattern on the one connection built in
 * InitializeComponent: assign the prepared command's parameters, open the connection, copy each
 * row into a struct, then close the reader and connection in a finally block. List methods gather
 * rows in an ArrayList and copy them into a typed array.
 */
namespace MicroStore {
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Data;
  using System.Web;
  using System.Web.Services;
  using System.Data.SqlClient;

  [WebService(Namespace="http://retail-service.example/webservices/dealing/")]
  public class Dealing : System.Web.Services.WebService {
    /// <summary>
    /// Shared by all eight commands below. Each web method opens it and must close it before
    /// returning, because opening an already open SqlConnection throws on the next call to this
    /// instance.
    /// </summary>
    private SqlConnection sqlConnection;
    private SqlCommand sqlCmdGetProceeds;
    private SqlCommand sqlCmdGetAllMaker;
    private SqlCommand sqlCmdGetMaker;
    private SqlCommand sqlCmdGetProceedsByCategory;
    private SqlCommand sqlCmdGetProduct;
    private SqlCommand sqlCmdGetAllShop;
    private SqlCommand sqlCmdSetOrder;
    private SqlCommand sqlCmdSetProductInOrder;
    /// <summary>
    /// Stays null in this class, so Dispose has nothing of its own to release.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Builds the connection and commands once per instance, so every web method can rely on them
    /// existing.
    /// </summary>
    public Dealing() {
      this.InitializeComponent();
    }

    /// <summary>
    /// Creates the connection and the eight prepared commands, attaches each command to the shared
    /// connection and declares its parameters. The web methods only assign parameter values by
    /// name, so a parameter renamed here must be renamed there too. The connection string comes
    /// from the appSettings key sqlConnection.ConnectionString, and AppSettingsReader.GetValue
    /// throws if that key is absent.
    /// </summary>
    private void InitializeComponent() {
      System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
      this.sqlConnection = new System.Data.SqlClient.SqlConnection();
      this.sqlCmdGetProceeds = new System.Data.SqlClient.SqlCommand();
      this.sqlCmdGetAllMaker = new System.Data.SqlClient.SqlCommand();
      this.sqlCmdGetMaker = new System.Data.SqlClient.SqlCommand();
      this.sqlCmdGetProceedsByCategory = new System.Data.SqlClient.SqlCommand();
      this.sqlCmdGetProduct = new System.Data.SqlClient.SqlCommand();
      this.sqlCmdGetAllShop = new System.Data.SqlClient.SqlCommand();
      this.sqlCmdSetOrder = new System.Data.SqlClient.SqlCommand();
      this.sqlCmdSetProductInOrder = new System.Data.SqlClient.SqlCommand();
      // 
      // sqlConnection
      // 
      this.sqlConnection.ConnectionString = ((string)(configurationAppSettings.GetValue("sqlConnection.ConnectionString", typeof(string))));
      // 
      // sqlCmdGetProceeds
      // 
      this.sqlCmdGetProceeds.CommandText = "SELECT 顧客.年齢区分 AS Age, 顧客.性別 AS Sex, 製品クラス.[製品カテゴリー] AS Category, 製品クラス.製品部門 AS" +
        " Section, 製品クラス.[製品グループ] AS [Group], 店舗.店舗市区 AS City, SUM([2002年売上].店舗売上) AS Sales, SUM([2002年" +
        "売上].売上個数) AS [Count], 時区分.西暦年 AS Year, 時区分.月 AS Month FROM [2002年売上] INNER JOIN 時区分 ON [2002" +
        "年売上].時間ID = 時区分.時間ID INNER JOIN 顧客 ON [2002年売上].顧客ID = 顧客.顧客ID INNER JOIN 店舗 ON [2002年売上" +
        "].店舗ID = 店舗.店舗ID INNER JOIN 製品 ON [2002年売上].製品ID = 製品.製品ID INNER JOIN 製品クラス ON 製品.製品クラスID =" +
        " 製品クラス.製品クラスID WHERE (時区分.日付 >= @StartDate) AND (時区分.日付 <= @EndDate) GROUP BY 顧客.年齢区分, 顧客.性別," +
        " 製品クラス.[製品カテゴリー], 製品クラス.製品部門, 製品クラス.[製品グループ], 店舗.店舗市区, 時区分.西暦年, 時区分.月";
      this.sqlCmdGetProceeds.Connection = this.sqlConnection;
      this.sqlCmdGetProceeds.Parameters.Add(new System.Data.SqlClient.SqlParameter("@StartDate", System.Data.SqlDbType.DateTime, 4, "日付"));
      this.sqlCmdGetProceeds.Parameters.Add(new System.Data.SqlClient.SqlParameter("@EndDate", System.Data.SqlDbType.DateTime, 4, "日付"));
      // 
      // sqlCmdGetAllMaker
      // 
      this.sqlCmdGetAllMaker.CommandText = "SELECT 製造元ID AS ID, [メーカー名] AS Name, URL AS Url, 担当者名 AS ContactName, 所在地 AS Addr" +
        "ess, 電話番号 AS Phone, FAX番号 AS Fax, 問い合わせ先 AS MailAddress FROM 製造元";
      this.sqlCmdGetAllMaker.Connection = this.sqlConnection;
      // 
      // sqlCmdGetMaker
      // 
      this.sqlCmdGetMaker.CommandText = "SELECT 製造元ID AS ID, [メーカー名] AS Name, URL AS Url, 担当者名 AS ContactName, 所在地 AS Addr" +
        "ess, 電話番号 AS Phone, FAX番号 AS Fax, 問い合わせ先 AS MailAddress FROM 製造元 WHERE (製造元ID = @MakerID)";
      this.sqlCmdGetMaker.Connection = this.sqlConnection;
      this.sqlCmdGetMaker.Parameters.Add(new System.Data.SqlClient.SqlParameter("@MakerID", System.Data.SqlDbType.Int, 4, "ID"));
      // 
      // sqlCmdGetProceedsByCategory
      // 
      this.sqlCmdGetProceedsByCategory.CommandText = 
        @"SELECT 顧客.年齢区分 AS Age, 顧客.性別 AS Sex, 製品クラス.[製品カテゴリー] AS Category, 
              製品クラス.製品部門 AS Section, 製品クラス.[製品グループ] AS [Group], 店舗.店舗市区 AS City, 
              時区分.日付 AS Date, SUM([2002年売上].店舗売上) AS Sales, SUM([2002年売上].売上個数) AS [Count], 
              製品.製品名 AS ProductName, 時区分.西暦年 AS Year, 時区分.月 AS Month 
          FROM 製品 
            INNER JOIN 製品クラス ON 製品.製品クラスID = 製品クラス.製品クラスID 
            INNER JOIN [2002年売上] 
            INNER JOIN 時区分 ON [2002年売上].時間ID = 時区分.時間ID 
            INNER JOIN 顧客 ON [2002年売上].顧客ID = 顧客.顧客ID 
            INNER JOIN 店舗 ON [2002年売上].店舗ID = 店舗.店舗ID 
            ON 製品.製品ID = [2002年売上].製品ID 
          GROUP BY 顧客.年齢区分, 顧客.性別, 製品クラス.[製品カテゴリー], 製品クラス.製品部門, 製品クラス.[製品グループ], 
              店舗.店舗市区, 時区分.日付, 製品.製品名, 時区分.西暦年, 時区分.月 
          HAVING (時区分.日付 >= @StartDate) 
            AND (時区分.日付 <= @EndDate) 
            AND (製品クラス.[製品カテゴリー] = @Category)
          ORDER BY 時区分.日付"
        ;
      this.sqlCmdGetProceedsByCategory.Connection = this.sqlConnection;
      this.sqlCmdGetProceedsByCategory.Parameters.Add(new System.Data.SqlClient.SqlParameter("@StartDate", System.Data.SqlDbType.DateTime, 4, "Date"));
      this.sqlCmdGetProceedsByCategory.Parameters.Add(new System.Data.SqlClient.SqlParameter("@EndDate", System.Data.SqlDbType.DateTime, 4, "Date"));
      this.sqlCmdGetProceedsByCategory.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Category", System.Data.SqlDbType.NVarChar, 50, "Category"));
      // 
      // sqlCmdGetProduct
      // 
      this.sqlCmdGetProduct.CommandText = "SELECT 製品.製品クラスID AS ClassId, 製品.製品ID AS Id, 製品.ブランド名 AS BrandName, 製品.製品名 AS Nam" +
        "e, 製品.製品番号 AS Number, 製品.[メーカー希望小売価格] AS RetailPrice, 製品.総重量 AS Weight, 製品.正味 AS Net" +
        "Weight, 製品.再利用パック AS RecycledPack, 製品.低脂肪 AS LowFat, 製品.[1ケースあたりの個数] AS CountPerCase, 製品.[" +
        "1パレットあたりのケース数] AS CaseCountPerPalette, 製品.棚幅 AS Width, 製品.棚高さ AS Height, 製品.棚奥行 AS Depth, 製造元.[メ" +
        "ーカー名] AS MakerName, 製品クラス.[製品カテゴリー] AS Category, 製品クラス.[製品サブカテゴリー] AS SubCategory, 製品クラス.製品部門 AS S" +
        "ection FROM 製品 INNER JOIN 製造元 ON 製品.製造元ID = 製造元.製造元ID INNER JOIN 製品クラス ON 製品.製品クラスID = 製品クラス.製品クラ" +
        "スID WHERE (製品.製品名 = @ProductName)";
      this.sqlCmdGetProduct.Connection = this.sqlConnection;
      this.sqlCmdGetProduct.Parameters.Add(new System.Data.SqlClient.SqlParameter("@ProductName", System.Data.SqlDbType.NVarChar, 80, "Name"));
      // 
      // sqlCmdGetAllShop
      // 
      this.sqlCmdGetAllShop.CommandText = 
        @"SELECT 店舗ID AS ID, 店舗タイプ AS Type, 店舗名 AS Name, 店舗番号 AS Number, 町村番地 AS [Street Code], 
              店舗市区 AS City, 店舗都道府県 AS Prefecture, 郵便番号 AS PostalCode, 店舗エリア AS Area, 
              [店舗マネージャー] AS Manager, 電話番号 AS Phone, FAX番号 AS Fax, 銀行ATM AS HasATM 
          FROM 店舗"
        ;
      this.sqlCmdGetAllShop.Connection = this.sqlConnection;
      // 
      // sqlCmdSetOrder
      // 
      this.sqlCmdSetOrder.CommandText = "INSERT INTO 発注 (店舗ID, 担当者名, 日時) VALUES (@ShopID, @Person, @Date); SELECT @@IDENTITY AS 'I" +
        "dentity'";
      this.sqlCmdSetOrder.Connection = this.sqlConnection;
      this.sqlCmdSetOrder.Parameters.Add(new System.Data.SqlClient.SqlParameter("@ShopID", System.Data.SqlDbType.Int, 4, "店舗ID"));
      this.sqlCmdSetOrder.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Person", System.Data.SqlDbType.VarChar, 50, "担当者名"));
      this.sqlCmdSetOrder.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Date", System.Data.SqlDbType.DateTime, 8, "日時"));
      // 
      // sqlCmdSetProductInOrder
      // 
      this.sqlCmdSetProductInOrder.CommandText = "INSERT INTO 発注製品 (発注ID, 製品ID, 数量) VALUES (@OrderID, @ProductID, @Count)";
      this.sqlCmdSetProductInOrder.Connection = this.sqlConnection;
      this.sqlCmdSetProductInOrder.Parameters.Add(new System.Data.SqlClient.SqlParameter("@OrderID", System.Data.SqlDbType.Int, 4, "発注ID"));
      this.sqlCmdSetProductInOrder.Parameters.Add(new System.Data.SqlClient.SqlParameter("@ProductID", System.Data.SqlDbType.Int, 4, "製品ID"));
      this.sqlCmdSetProductInOrder.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Count", System.Data.SqlDbType.Int, 4, "数量"));

    }

    /// <summary>
    /// Only base.Dispose does real work here, because components is never given a non-null value in
    /// this class.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if(disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);		
    }

    /// <summary>
    /// Retrieves all records from [2002年売上] table
    /// </summary>
    /// <param name="dtStart">start date</param>
    /// <param name="dtEnd">end date</param>
    /// <returns>all proceeds data</returns>
    [WebMethod]
    public Proceed[] GetProceeds(System.DateTime dtStart, System.DateTime dtEnd) {
      // Returns one Proceed per combination of age, sex, category, section, group, city, year and
      // month. Sales and Count are summed over sales whose date lies between dtStart and dtEnd,
      // with both ends included, and the date filter runs before grouping.
      ArrayList alProceeds = new ArrayList();
      SqlDataReader sqlReader = null;

      this.sqlConnection.Open();

      this.sqlCmdGetProceeds.Parameters["@StartDate"].Value = dtStart;
      this.sqlCmdGetProceeds.Parameters["@EndDate"].Value = dtEnd;

      sqlReader = sqlCmdGetProceeds.ExecuteReader();

      try {
        // The direct casts assume no column is NULL; a DBNull value makes the cast throw, and the
        // finally block still closes the reader and the connection.
        while(sqlReader.Read()) {
          Proceed proceed = new Proceed();
          proceed.Age = (string)sqlReader["Age"];
          proceed.Category = (string)sqlReader["Category"];
          proceed.City = (string)sqlReader["City"];
          proceed.Section = (string)sqlReader["Section"];
          proceed.Sex = (string)sqlReader["Sex"];
          proceed.Group = (string)sqlReader["Group"];
          proceed.Sales = (decimal)sqlReader["Sales"];
          proceed.Count = (double)sqlReader["Count"];
          proceed.Year = (Int16)sqlReader["Year"];
          proceed.Month = (Int16)sqlReader["Month"];
          // This query has no per-product or per-day column, so ProductName is null and AtDate
          // keeps default(DateTime), 0001-01-01.
          proceed.ProductName = null;

          alProceeds.Add(proceed);
        }
      } finally {
        sqlReader.Close();
        this.sqlConnection.Close();
      }

      // An empty result yields null rather than an empty array, so callers must check for null.
      if(alProceeds.Count == 0)
        return null;

      Proceed[] objProceeds = new Proceed[alProceeds.Count];
      alProceeds.CopyTo(objProceeds);

      return objProceeds;
    }

    /// <summary>
    /// Retrieves all records from [2002年売上] table by category
    /// </summary>
    /// <param name="dtStart">start date</param>
    /// <param name="dtEnd">end date</param>
    /// <param name="strCategory">product category name</param>
    /// <returns>proceed data by category</returns>
    [WebMethod]
    public Proceed[] GetProceedsByCategory(DateTime dtStart, DateTime dtEnd, string strCategory) {
      // Works like GetProceeds but also groups by day and product name, keeps only one category
      // and orders rows by date. The date and category conditions sit in HAVING, so they apply
      // after grouping; every filtered column is in the GROUP BY, so the rows kept are the ones a
      // WHERE filter would keep.
      ArrayList alProceeds = new ArrayList();
      SqlDataReader sqlReader = null;
    
      this.sqlConnection.Open();

      this.sqlCmdGetProceedsByCategory.Parameters["@StartDate"].Value = dtStart;
      this.sqlCmdGetProceedsByCategory.Parameters["@EndDate"].Value = dtEnd;
      this.sqlCmdGetProceedsByCategory.Parameters["@Category"].Value = strCategory;

      sqlReader = sqlCmdGetProceedsByCategory.ExecuteReader();

      try {
        while(sqlReader.Read()) {
          Proceed proceed = new Proceed();
          proceed.Age = (string)sqlReader["Age"];
          proceed.Category = (string)sqlReader["Category"];
          proceed.City = (string)sqlReader["City"];
          proceed.Section = (string)sqlReader["Section"];
          proceed.Sex = (string)sqlReader["Sex"];
          proceed.Group = (string)sqlReader["Group"];
          proceed.AtDate = (DateTime)sqlReader["Date"];
          proceed.Sales = (decimal)sqlReader["Sales"];
          proceed.Count = (double)sqlReader["Count"];
          proceed.ProductName = (string)sqlReader["ProductName"];
          proceed.Year = (Int16)sqlReader["Year"];
          proceed.Month = (Int16)sqlReader["Month"];

          alProceeds.Add(proceed);
        }
      } finally {
        sqlReader.Close();
        this.sqlConnection.Close();
      }

      // As in GetProceeds, no matching rows yields null.
      if(alProceeds.Count == 0)
        return null;

      Proceed[] objProceeds = new Proceed[alProceeds.Count];
      alProceeds.CopyTo(objProceeds);

      return objProceeds;
    }

    /// <summary>
    /// Retrieves all field from specified product name
    /// </summary>
    /// <param name="strProductName">product name</param>
    /// <returns>product data</returns>
    [WebMethod]
    public Product GetProduct(string strProductName) {
      // Looks up a product by exact name and reads only the first matching row, so any other
      // products with the same name are ignored.
      Product product = new Product();
      SqlDataReader sqlReader = null;

      this.sqlConnection.Open();

      this.sqlCmdGetProduct.Parameters["@ProductName"].Value = strProductName;

      sqlReader = sqlCmdGetProduct.ExecuteReader();

      // With no match, the caller gets a default Product: null strings, zero numbers and false
      // flags. Callers can detect this by Name being null or Id being 0.
      if(!sqlReader.Read()) {
        sqlReader.Close();
        this.sqlConnection.Close();
        return new Product();
      }

      try {
        // The casts fix the column types the database must supply, for example smallint for
        // CountPerCase and real for Width; a different type or a NULL throws InvalidCastException.
        product.Name = (string)sqlReader["Name"];
        product.Section = (string)sqlReader["Section"];
        product.Category = (string)sqlReader["Category"];
        product.SubCategory = (string)sqlReader["SubCategory"];
        product.BrandName = (string)sqlReader["BrandName"];
        product.RetailPrice = (decimal)sqlReader["RetailPrice"];
        product.ClassId = (int)sqlReader["ClassId"];
        product.Id = (int)sqlReader["Id"];
        product.Number = (double)sqlReader["Number"];
        product.RecycledPack = (bool)sqlReader["RecycledPack"];
        product.LowFat = (bool)sqlReader["LowFat"];
        product.CountPerCase = (Int16)sqlReader["CountPerCase"];
        product.CaseCountPerPalette = (Int16)sqlReader["CaseCountPerPalette"];
        product.Width = (float)sqlReader["Width"];
        product.Height = (float)sqlReader["Height"];
        product.Depth = (float)sqlReader["Depth"];
        product.Weight = (float)sqlReader["Weight"];
        product.NetWeight = (float)sqlReader["NetWeight"];
        product.MakerName = (string)sqlReader["MakerName"];
      } finally {
        sqlReader.Close();
        this.sqlConnection.Close();
      }

      return product;
    }

    /// <summary>
    /// Retrieves all shop records
    /// </summary>
    /// <returns>all shops</returns>
    [WebMethod]
    public Shop[] GetShops() {
      // Reads every shop. The Type column is selected but never copied, so TypeInf stays null.
      ArrayList alShops = new ArrayList();
      SqlDataReader sqlReader = null;

      this.sqlConnection.Open();

      sqlReader = sqlCmdGetAllShop.ExecuteReader();

      try {
        while(sqlReader.Read()) {
          Shop shop = new Shop();
          shop.Id = (int)sqlReader["ID"];
          shop.Name = (string)sqlReader["Name"];
          shop.PostalCode = (string)sqlReader["PostalCode"];
          // Joins prefecture, city and street code with no separator; for example, "X" + "Y" +
          // "1-2" gives "XY1-2".
          shop.Address = ((string)sqlReader["Prefecture"]) + ((string)sqlReader["City"]) + ((string)sqlReader["Street Code"]);
          shop.Area = (string)sqlReader["Area"];
          shop.Number = (double)sqlReader["Number"];
          shop.ManagerName = (string)sqlReader["Manager"];
          shop.Phone = (string)sqlReader["Phone"];
          shop.Fax = (string)sqlReader["Fax"];
          shop.HasAtm = (bool)sqlReader["HasATM"];

          alShops.Add(shop);
        }
      } finally {
        sqlReader.Close();
        this.sqlConnection.Close();
      }

      // No shops yields null, not an empty array.
      if(alShops.Count == 0)
        return null;

      Shop[] objShops = new Shop[alShops.Count];
      alShops.CopyTo(objShops);

      return objShops;
    }

    /// <summary>
    /// Registers a order to the database
    /// </summary>
    /// <returns>order identity</returns>
    [WebMethod]
    public decimal SetOrder(int intShopId, string strPersonName, OrderItem[] orderItems, DateTime dtDate) {
      // Inserts an order header and one line per item in a single transaction and returns the new
      // order's identity. The parameters can be set before Open because they are read only when
      // the command executes.
      this.sqlCmdSetOrder.Parameters["@ShopID"].Value = intShopId;
      this.sqlCmdSetOrder.Parameters["@Person"].Value = strPersonName;
      this.sqlCmdSetOrder.Parameters["@Date"].Value = dtDate;

      this.sqlConnection.Open();
      // Both commands must be enlisted in the transaction, because SqlClient refuses to run a
      // command on a connection with a pending local transaction unless that command's Transaction
      // is set.
      SqlTransaction transaction = this.sqlConnection.BeginTransaction();
      this.sqlCmdSetOrder.Transaction = transaction;
      this.sqlCmdSetProductInOrder.Transaction = transaction;
      decimal decOrderNumber = 0;

      try {
        // ExecuteScalar returns the value of the batch's SELECT @@IDENTITY, which SQL Server types
        // as numeric, so it arrives as decimal.
        decOrderNumber = (decimal)this.sqlCmdSetOrder.ExecuteScalar();
      
        // Every line reuses the same order identity; an empty orderItems array stores a header
        // with no lines.
        for(int i = 0; i < orderItems.Length; i++) {
          this.sqlCmdSetProductInOrder.Parameters["@OrderID"].Value = decOrderNumber;
          this.sqlCmdSetProductInOrder.Parameters["@ProductID"].Value = orderItems[i].Id;
          this.sqlCmdSetProductInOrder.Parameters["@Count"].Value = orderItems[i].Count;
          this.sqlCmdSetProductInOrder.ExecuteNonQuery();
        }
      } catch(Exception ex) {
        transaction.Rollback();
        this.sqlConnection.Close();
      
        throw ex;
      }

      // Commit runs only after every line has been inserted.
      transaction.Commit();
      this.sqlConnection.Close();

      return decOrderNumber;
    }

    /// <summary>
    /// Retrieves all maker records
    /// </summary>
    /// <returns>maker data</returns>
    [WebMethod]
    public Maker[] GetMakers() {
      // Returns every maker row as a Maker, or null when the table has no rows.
      ArrayList alMakers = new ArrayList();
      SqlDataReader sqlReader = null;

      this.sqlConnection.Open();

      sqlReader = sqlCmdGetAllMaker.ExecuteReader();

      try {
        while(sqlReader.Read()) {
          Maker maker = new Maker();
          maker.Id = (int)sqlReader["ID"];
          maker.Address = (string)sqlReader["Address"];
          maker.ContactName = (string)sqlReader["ContactName"];
          maker.Fax = (string)sqlReader["Fax"];
          maker.MailAddress = (string)sqlReader["MailAddress"];
          maker.Name = (string)sqlReader["Name"];
          maker.Phone = (string)sqlReader["Phone"];
          maker.Url = (string)sqlReader["Url"];

          alMakers.Add(maker);
        }
      } finally {
        sqlReader.Close();
        this.sqlConnection.Close();
      }

      if(alMakers.Count == 0)
        return null;

      Maker[] objMakers = new Maker[alMakers.Count];
      alMakers.CopyTo(objMakers);

      return objMakers;
    }

    /// <summary>
    /// Retrieves maker data
    /// </summary>
    /// <param name="intId">ID of maker</param>
    /// <returns>maker data</returns>
    [WebMethod]
    public Maker GetMaker(int intId) {
      // Looks up one maker by ID. An unknown ID returns a default Maker whose Id is 0 and whose
      // strings are null.
      Maker maker = new Maker();
      SqlDataReader sqlReader = null;

      this.sqlConnection.Open();

      this.sqlCmdGetMaker.Parameters["@MakerID"].Value = intId;

      sqlReader = sqlCmdGetMaker.ExecuteReader();

      if(!sqlReader.Read()) {
        sqlReader.Close();
        this.sqlConnection.Close();
        return new Maker();
      }

      try {
        maker.Id = (int)sqlReader["ID"];
        maker.Address = (string)sqlReader["Address"];
        maker.ContactName = (string)sqlReader["ContactName"];
        maker.Fax = (string)sqlReader["Fax"];
        maker.MailAddress = (string)sqlReader["MailAddress"];
        maker.Name = (string)sqlReader["Name"];
        maker.Phone = (string)sqlReader["Phone"];
        // Lookup by column name tries a case-sensitive match first and then a case-insensitive
        // one, so "URL" finds the alias Url.
        maker.Url = (string)sqlReader["URL"];
      } finally {
        sqlReader.Close();
        this.sqlConnection.Close();
      }

      return maker;
    }
  }

  /// <summary>
  /// Holds one maker row for web service callers; its fields match the aliases in both maker
  /// queries.
  /// </summary>
  public struct Maker {
    public int Id;
    public string Name;
    public string Url;
    public string ContactName;
    public string Address;
    public string Phone;
    public string Fax;
    public string MailAddress;
  }

  /// <summary>
  /// Holds one order line for SetOrder: Id is written as the product ID and Count as the quantity.
  /// </summary>
  public struct OrderItem {
    public int Id;
    public int Count;
  }

  /// <summary>
  /// Holds one aggregated sales row. AtDate and ProductName are filled only by
  /// GetProceedsByCategory.
  /// </summary>
  public struct Proceed {
    public string Age;
    public string Sex;
    public string Category;
    public string Section;
    public string Group;
    public string City;
    public DateTime AtDate;
    public decimal Sales;
    public double Count;
    public string ProductName;
    public Int16 Year;
    public Int16 Month;
  }

  /// <summary>
  /// Holds the product details returned by GetProduct, including the maker name and the category,
  /// subcategory and section taken from the joined class table.
  /// </summary>
  public struct Product {
    public string Name;
    public string Section;
    public string Category;
    public string SubCategory;
    public string BrandName;
    public decimal RetailPrice;
    public Int32 ClassId;
    public Int32 Id;
    public double Number;
    public bool RecycledPack;
    public bool LowFat;
    public Int16 CountPerCase;
    public Int16 CaseCountPerPalette;
    public float Width;
    public float Height;
    public float Depth;
    public float Weight;
    public float NetWeight;
    public string MakerName;
  }

  /// <summary>
  /// Holds the shop details returned by GetShops. Address holds prefecture, city and street code
  /// joined together, and TypeInf is never filled by GetShops.
  /// </summary>
  public struct Shop {
    public int Id;
    public string TypeInf;
    public string Name;
    public double Number;
    public string Address;
    public string PostalCode;
    public string Area;
    public string Phone;
    public string Fax;
    public string ManagerName;
    public bool HasAtm;
  }
}
