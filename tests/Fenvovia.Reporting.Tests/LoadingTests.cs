/*
 * Builds sample packages with SamplePackage.Build and maps one declaration into the report model
 * in one of two ways: straight from the Norrivio.Xsb.Model objects through
 * DeclarationXsbModelDataAccess, or from the package XML through Report.LoadFromXml. The tests
 * check that both ways give the same report. They also check whose declaration it is, how identity
 * documents are typed and printed, how incomes, expenses, assets and rights are sorted by kind,
 * and how the ReserveData helpers write addresses, reasons and sex.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Fenvovia.Reporting.ReportModel;
using Norrivio.Xsb.Model;
using Xunit;

namespace Fenvovia.Reporting.Tests
{
    public class LoadingTests
    {
        /// <summary>
        /// Maps one Справка with no XML step; the round-trip test uses its result as the expected
        /// report.
        /// </summary>
        private static Report Load(Справка справка) => new DeclarationXsbModelDataAccess(справка).LoadDeclaration();

        /// <summary>
        /// The package is written with GetXmlOld and read back with LoadFromXml; the result must
        /// equal the report mapped straight from the model.
        /// </summary>
        [Fact]
        public void PackageXmlLoadsToTheSameReportAsTheModel()
        {
            var пакет = SamplePackage.Build(ЗаполняетсяНа.СупругойСупруга, rows: 2);
            var expected = Load(пакет.Справки[0]);

            var xml = пакет.GetXmlOld().ToString();
            var actual = new Report();
            actual.LoadFromXml(xml);

            Assert.Equal("Петров Иван Сергеевич", actual.Declarant.Name.FullName);
            // Both sides go through XDocument.Parse, so the comparison ignores layout and only
            // checks that the XML is kept.
            Assert.Equal(XDocument.Parse(xml).ToString(), XDocument.Parse(actual.Xml.OuterXml).ToString());
            // With Xml cleared, the JSON comparison covers only the mapped data, which must match
            // the model path property by property.
            actual.Xml = null;
            Assert.Equal(JsonSerializer.Serialize(expected), JsonSerializer.Serialize(actual));
        }

        /// <summary>
        /// Ownership depends on the declarant's sex as well as on ЗаполняетсяНа: for a spouse, a
        /// male declarant gives Wife and a female one gives Husband.
        /// </summary>
        [Theory]
        [InlineData(ЗаполняетсяНа.Себя, Пол.Мужчина, Ownership.Self)]
        [InlineData(ЗаполняетсяНа.СупругойСупруга, Пол.Мужчина, Ownership.Wife)]
        [InlineData(ЗаполняетсяНа.СупругойСупруга, Пол.Женщина, Ownership.Husband)]
        [InlineData(ЗаполняетсяНа.НесовершеннолетнимРебенком, Пол.Мужчина, Ownership.Child)]
        public void DeclarationIsFilledOnTheRightPerson(ЗаполняетсяНа on, Пол declarantSex, Ownership expected)
        {
            var справка = SamplePackage.Build(on).Справки[0];
            // Only the applicant's sex is changed (ЛичныеДанныеЗаявителя); the relative's data in
            // ЛичныеДанные stays as built.
            справка.ТитульныйЛист.ЛичныеДанныеЗаявителя.ДокументУдостоверяющийЛичность.Пол = declarantSex;

            var report = Load(справка);

            Assert.Equal(expected, report.Ownership);
            Assert.Equal("Иван", report.Declarant.Name.FirstName);
            // For Self no relation is expected, so Relation?. must give null. In every other case
            // the relation's first name comes from ЛичныеДанные.
            Assert.Equal(expected == Ownership.Self ? null : справка.ТитульныйЛист.ЛичныеДанные.ДокументУдостоверяющийЛичность.Имя, report.Relation?.Name.FirstName);
        }

        [Theory]
        [InlineData("Паспорт", IdentityTypes.Passport, "паспорт 4510 123456, выдан 01.06.1994 ОВД Басманного района")]
        [InlineData("СвидетельствоОРождении", IdentityTypes.BirthCertificate, "свидетельство о рождении 4510 123456, выдано 01.06.1994 ОВД Басманного района")]
        [InlineData("ИностранныйДокумент", IdentityTypes.ForeignDocument, "вид на жительство 4510 123456, выдан 01.06.1994 ОВД Басманного района, Казахстан")]
        [InlineData("Другое", IdentityTypes.Other, "вид на жительство 4510 123456, выдан 01.06.1994 ОВД Басманного района")]
        public void IdentityDocumentKindsAreMappedAndPrinted(string kind, IdentityTypes expected, string printed)
        {
            var справка = SamplePackage.Build().Справки[0];
            var personal = справка.ТитульныйЛист.ЛичныеДанныеЗаявителя;
            var id = personal.ДокументУдостоверяющийЛичность;
            // The foreign and other kinds need their own subclasses, which carry Страна and
            // Примечание. The old document is kept in id so its fields can be copied over below.
            personal.ДокументУдостоверяющийЛичность = kind == "ИностранныйДокумент" ? new ИностранныйДокумент { Страна = "Казахстан", Примечание = "вид на жительство" }
                : kind == "Другое" ? new ДругойДокумент { Примечание = "вид на жительство" } : new ДокументУдостоверяющийЛичность();
            // The copied fields keep the name, dates, series and number of the sample.
            // ОтчествоОтсутствует is set to true, so the printed name must drop the patronymic.
            var doc = personal.ДокументУдостоверяющийЛичность;
            (doc.Тип, doc.Имя, doc.Фамилия, doc.Пол, doc.ДатаРождения) = (kind, id.Имя, id.Фамилия, id.Пол, id.ДатаРождения);
            (doc.Серия, doc.Номер, doc.ДатаВыдачи, doc.ОрганВыдавшийДокумент, doc.ОтчествоОтсутствует) = (id.Серия, id.Номер, id.ДатаВыдачи, id.ОрганВыдавшийДокумент, true);

            var declarant = Load(справка).Declarant;

            // The expected strings show that the Примечание of "Другое" is printed as the document
            // name, as for a foreign document but without the country. FullNumber joins series and
            // number with no space: "4510" + "123456" gives "4510123456".
            Assert.Equal(expected, declarant.Identity.Type);
            Assert.Equal(printed, declarant.Identity.ToString());
            Assert.Equal("4510123456", declarant.Identity.FullNumber);
            Assert.True(declarant.Name.PatronymicIsEmpty);
            Assert.Equal("Петров Иван", declarant.Name.FullName);
        }

        [Fact]
        public void IncomesKeepTheFivePrincipalKindsAndListTheOthers()
        {
            // With rows: 2 the sample gives nine income sources.
            var profit = Load(SamplePackage.Build(rows: 2).Справки[0]).Profit;

            // The five principal kinds come first in a fixed order and are followed by the four
            // other sources.
            Assert.Equal(new[] { true, true, true, true, true, false, false, false, false }, profit.Source.Select(x => x.IsPrincipalSource));
            Assert.Equal(new[] { "", "Пенсия", "", "Пенсия" }, profit.Source.Where(x => !x.IsPrincipalSource).Select(x => x.ShortName));
            Assert.True(profit.IsOtherSources);
            // Total is checked against the sum of every source, the principal ones and the others
            // alike.
            Assert.Equal(profit.Source.Sum(x => x.Value), profit.Total);
        }

        [Fact]
        public void EachSectionIsMappedByKind()
        {
            var report = Load(SamplePackage.Build().Справки[0]);

            // Both sides are sorted, so only the set of expense kinds is checked: every
            // PurchasingAssetTypes value once.
            Assert.Equal(Enum.GetValues<PurchasingAssetTypes>().OrderBy(x => x), report.Expenses.Select(x => x.Type).OrderBy(x => x));
            Assert.Contains("Облигация", report.Expenses.Single(x => x.Type == PurchasingAssetTypes.CapitalIssues).Description);
            Assert.Equal("Участок 600 кв. м", report.Expenses.Single(x => x.Type == PurchasingAssetTypes.GroundArea).ShortDescription);
            // This has no OrderBy, so real assets must come out in enum declaration order.
            // Movables must come out as exactly these three kinds in this order.
            Assert.Equal(Enum.GetValues<RealAssetTypes>(), report.Asset.OfType<RealAsset>().Select(x => x.Type));
            Assert.Equal(new[] { MovableTypes.Car, MovableTypes.MotoVehicle, MovableTypes.WaterTransport }, report.Asset.OfType<Movable>().Select(x => x.Type));
            Assert.Equal(Enum.GetValues<GiftAssetTypes>().OrderBy(x => x), report.Gifts.Select(x => x.Type).OrderBy(x => x));
            Assert.IsType<FinanceDigitalAssets>(report.FinanceDigitalRights[0]);
            Assert.IsType<OtherDigitalRights>(report.FinanceDigitalRights[1]);
            // The operator description is the name, then "ИНН" and "ОГРН" with their numbers,
            // joined by ", ".
            Assert.Equal("ООО «Атомайз», ИНН 7707083893, ОГРН 1027700132195", report.FinanceDigitalRights[1].OperatorDescription);
            Assert.Contains("ИНН 7707083893", report.UtilityDigitalRights[0].OperatorDescription);
            Assert.Equal(new DateTime(2020, 2, 1), report.Accounts[0].OpeningDate);
            Assert.Equal(10000.5, report.Accounts[0].Balance);
            Assert.StartsWith("Договор найма", report.RealAssetObligation[0].GroundsPrint);
            Assert.Equal(100005.0, report.FinancialObligation[0].Sum);
            Assert.Equal(10000.0, report.OtherNegotiablePaper[0].TotalCost);
            Assert.Equal(150000.5, report.TotalCost);
        }

        [Fact]
        public void ReserveDataAddressRoundTripsAndFallsBackToItsPrintedForm()
        {
            // Eleven address parts, with empty ones among them. Empty parts must survive the round
            // trip in their places.
            var parts = new[] { "Россия", "101000", "Москва", "", "Москва", "ул. Мясницкая", "5", "1", "", "10", "" };
            var serialized = ReserveData.Address.SerializeToString(parts[0], parts[1], parts[2], parts[3], parts[4], parts[5], parts[6], parts[7], parts[8], parts[9], parts[10], "г. Москва");
            var address = ReserveData.Address.Parse(serialized);

            // Parse must give back all eleven parts in serialization order, so a changed order or
            // a dropped empty part shows here.
            Assert.Equal(parts, new[] { address.Страна, address.Индекс, address.Регион, address.Район, address.Город, address.Улица, address.Дом, address.Корпус, address.Строение, address.Квартира, address.ДопИнформация });
            // When a part holds '&', SerializeToString is expected to return the printed form as
            // it is, not a serialized string.
            Assert.Equal("как есть", ReserveData.Address.SerializeToString("A&B", null, null, null, null, null, null, null, null, null, null, "как есть"));
            // A string with only two of the parts must not parse; Parse gives null.
            Assert.Null(ReserveData.Address.Parse("Россия&101000"));
        }

        /// <summary>
        /// The reason code is "д" for the campaign. For Other it is "и", followed by ":" and the
        /// text only when that text is not empty.
        /// </summary>
        [Theory]
        [InlineData(SubmitDeclarationReasons.DeclarationCampaign, null, "д")]
        [InlineData(SubmitDeclarationReasons.Other, "перевод", "и:перевод")]
        [InlineData(SubmitDeclarationReasons.Other, "", "и")]
        public void ReserveDataWritesTheReason(SubmitDeclarationReasons reason, string other, string expected)
        {
            Assert.Equal(expected, ReserveData.Relation.Serialize(reason, other));
        }

        [Fact]
        public void ReserveDataRefusesUnknownValues()
        {
            // An enum value outside the defined reasons must throw, not be written.
            Assert.Throws<ArgumentException>(() => ReserveData.Relation.Serialize((SubmitDeclarationReasons)42, null));
            // Sex takes the word "Женский" but not "Женщина", the name of the Пол value; that one
            // gives null.
            Assert.Equal("ж", ReserveData.Sex.Serialize("Женский"));
            Assert.Null(ReserveData.Sex.Serialize("Женщина"));
        }
    }
}
