-- The MicroStore database: the tables and columns that src/Dealing.asmx.cs names, with sample data.
-- T-SQL; the SQL Server stand-in (stubs/SqlServer) runs it on a fresh database at every start.
CREATE TABLE 製造元 (製造元ID int PRIMARY KEY, [メーカー名] nvarchar(50), URL nvarchar(100), 担当者名 nvarchar(50),
  所在地 nvarchar(100), 電話番号 nvarchar(20), FAX番号 nvarchar(20), 問い合わせ先 nvarchar(100));
CREATE TABLE 製品クラス (製品クラスID int PRIMARY KEY, [製品サブカテゴリー] nvarchar(50), [製品カテゴリー] nvarchar(50),
  製品部門 nvarchar(50), [製品グループ] nvarchar(50));
CREATE TABLE 製品 (製品ID int PRIMARY KEY, 製品クラスID int REFERENCES 製品クラス(製品クラスID),
  製造元ID int REFERENCES 製造元(製造元ID), ブランド名 nvarchar(50), 製品名 nvarchar(80), 製品番号 float,
  [メーカー希望小売価格] money, 総重量 real, 正味 real, 再利用パック bit, 低脂肪 bit, [1ケースあたりの個数] smallint,
  [1パレットあたりのケース数] smallint, 棚幅 real, 棚高さ real, 棚奥行 real);
CREATE TABLE 店舗 (店舗ID int PRIMARY KEY, 店舗タイプ nvarchar(20), 店舗名 nvarchar(50), 店舗番号 float, 町村番地 nvarchar(50),
  店舗市区 nvarchar(50), 店舗都道府県 nvarchar(20), 郵便番号 nvarchar(10), 店舗エリア nvarchar(20),
  [店舗マネージャー] nvarchar(50), 電話番号 nvarchar(20), FAX番号 nvarchar(20), 銀行ATM bit);
CREATE TABLE 顧客 (顧客ID int PRIMARY KEY, 年齢区分 nvarchar(20), 性別 nvarchar(10));
CREATE TABLE 時区分 (時間ID int PRIMARY KEY, 日付 datetime, 西暦年 smallint, 月 smallint);
CREATE TABLE [2002年売上] (時間ID int REFERENCES 時区分(時間ID), 顧客ID int REFERENCES 顧客(顧客ID),
  店舗ID int REFERENCES 店舗(店舗ID), 製品ID int REFERENCES 製品(製品ID), 店舗売上 money, 売上個数 float);
CREATE TABLE 発注 (発注ID int IDENTITY(1,1) PRIMARY KEY, 店舗ID int REFERENCES 店舗(店舗ID), 担当者名 varchar(50),
  日時 datetime);
CREATE TABLE 発注製品 (発注ID int REFERENCES 発注(発注ID), 製品ID int REFERENCES 製品(製品ID), 数量 int);

INSERT INTO 製造元 VALUES
  (1, 'さくら食品', 'http://sakura.example/', '佐藤一郎', '東京都港区芝1-1', '03-1111-1111', '03-1111-1112', 'info@sakura.example'),
  (2, 'みどり飲料', 'http://midori.example/', '鈴木花子', '大阪府大阪市北区梅田2-2', '06-2222-2222', '06-2222-2223', 'info@midori.example');
INSERT INTO 製品クラス VALUES (1, '食パン', 'パン', 'ベーカリー', '食品'), (2, '緑茶', '茶', '飲料', '飲み物');
INSERT INTO 製品 VALUES
  (1, 1, 1, 'さくら', '山型食パン', 10001, 198, 0.5, 0.45, '1', '0', 12, 40, 20.5, 12, 10),
  (2, 1, 1, 'さくら', '全粒粉パン', 10002, 248, 0.4, 0.35, '0', '1', 10, 50, 18, 10, 9),
  (3, 2, 2, 'みどり', '煎茶ボトル', 20001, 150, 0.55, 0.5, '1', '1', 24, 60, 7, 21, 7);
INSERT INTO 店舗 VALUES
  (1, 'スーパー', '新宿店', 101, '西新宿1-1-1', '新宿区', '東京都', '160-0023', '関東', '田中次郎', '03-3333-3333', '03-3333-3334', '1'),
  (2, 'コンビニ', '梅田店', 201, '梅田3-3-3', '大阪市北区', '大阪府', '530-0001', '関西', '高橋三郎', '06-4444-4444', '06-4444-4445', '0');
INSERT INTO 顧客 VALUES (1, '20代', '女性'), (2, '40代', '男性');
INSERT INTO 時区分 VALUES (1, '20020110', 2002, 1), (2, '20020120', 2002, 1), (3, '20020205', 2002, 2);
INSERT INTO [2002年売上] VALUES
  (1, 1, 1, 1, 396, 2), (1, 1, 1, 2, 248, 1), (1, 2, 2, 3, 450, 3), (2, 1, 1, 1, 198, 1), (2, 2, 2, 3, 300, 2), (3, 2, 1, 1, 594, 3);
