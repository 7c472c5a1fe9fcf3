/*
 * Turns one deserialized declaration (a Справка object graph) into a Report for printing.
 * LoadDeclaration copies the title-sheet fields and works out for whom the declaration is filled
 * from the title sheet and the declarant's sex. It then loads the declarant, plus the relative
 * when there is one, and passes each section collection to its own loader, which maps every
 * element to a report item. Most loaders also store the source element on the item they build.
 * Small mappers turn string codes and subtypes into report enums, and each section collection is
 * enumerated directly, so it must be non-null.
 */
using Norrivio.Xsb.Model;
using Fenvovia.Reporting.ReportModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Maps a declaration given at construction to a Report. The declaration is never replaced, so
    /// repeated LoadDeclaration calls read the same source.
    /// </summary>
    public class DeclarationXsbModelDataAccess
    {
        private readonly XmlDocument _xml;
        /// <summary>
        /// The source graph that LoadDeclaration and LoadPerson both read; it is set once in the
        /// constructor.
        /// </summary>
        private readonly Справка _declaration;

        /// <summary>
        /// Holds the Report built by the most recent LoadDeclaration call; that call replaces it
        /// before filling it.
        /// </summary>
        private Report report = new Report();

        public DeclarationXsbModelDataAccess(Справка declaration)
        {
            _declaration = declaration;
        }

        public Report LoadDeclaration()
        {
            // Starting from a new Report keeps a second call from carrying over lists or fields
            // from an earlier one.
            report = new Report();
            СекцияТитульныйЛист titleSheet = _declaration.ТитульныйЛист;

            report.Справка = _declaration;

            report.ReportingPeriod = new ReportingPeriod(titleSheet.ОтчетныйПериодНачало, titleSheet.ОтчетныйПериодКонец);

            report.IsUpdating = titleSheet.Уточнение;

            report.TimeStamp = _declaration.МеткаВремени;

            // Unknown or null reason strings become SubmitDeclarationReasons.Other; the free-text
            // detail is copied separately on the next line.
            report.Reason = GetSubmitDeclarationReasonFromString(titleSheet.ОснованиеПодачиСправки);

            report.ReasonOther = titleSheet.ИноеОснованиеПодачиСправки;

            report.SignDate = titleSheet.ДатаПодписи;

            report.ReportDate = titleSheet.ДатаОтчета;

            report.ModificationDate = _declaration.ДатаКоррекции;

            int n;
            // An appendix sheet count that cannot be parsed, such as an empty string or "три",
            // becomes null rather than 0, while "3" becomes 3.
            report.SheetOfAppendixCount = !int.TryParse(titleSheet.КоличествоЛистовПриложения, out n) ? null : new int?(n);

            report.Addressee = titleSheet.НаименованиеКадровогоПодразделения;

            // The sex on the declarant's own identity document is used when present. Otherwise it
            // is inferred as the opposite of the relative's: if the relative is Мужчина, the
            // declarant is taken as Женщина, and in every other case, including a missing relative
            // sex, as Мужчина. Because of this fallback the value passed on is never null.
            var declarantSex = titleSheet.ЛичныеДанныеЗаявителя?.ДокументУдостоверяющийЛичность?.Пол ?? (titleSheet.ЛичныеДанные?.ДокументУдостоверяющийЛичность?.Пол == Пол.Мужчина ? Пол.Женщина : Пол.Мужчина);

            // Ownership must be known before the people are loaded, because it decides whether a
            // relative is read at all.
            report.Ownership = GetOwnership(titleSheet.ЗаполняетсяНа, declarantSex);

            // The declarant is always read from ЛичныеДанныеЗаявителя, whatever the declaration is
            // filled for.
            report.Declarant = LoadPerson(Ownership.Self);

            if (report.Ownership != Ownership.Self)
            {
                // A relative (spouse or child) is loaded from ЛичныеДанные only when the
                // declaration is not filled for the declarant.
                report.Relation = LoadPerson(report.Ownership);
            }

            report.Profit = new Profit();
            report.Profit.Source = LoadProfitFromXsbModel(_declaration.Доходы);

            report.Expenses = LoadExpensesFromXsbModel(_declaration.Расходы);

            report.Asset = new List<Asset>();
            // Real estate and vehicles are appended to one shared list, so all real-estate items
            // come before all vehicle items.
            LoadAssetFromXsbModel(_declaration.Недвижимость, report.Asset);
            LoadAssetFromXsbModel(_declaration.ТранспортныеСредства, report.Asset);

            report.Accounts = LoadAccountsFromXsbModel(_declaration.Счета);
            report.ShareInBusiness = LoadShareInBusinessFromXsbModel(_declaration.Акции);

            report.OtherNegotiablePaper = LoadNegotiablePaperFromXsbModel(_declaration.ЦенныеБумаги);
            report.RealAssetObligation = LoadRealAssetObligationFromXsbModel(_declaration.Пользование);
            report.FinancialObligation = LoadFinancialObligationFromXsbModel(_declaration.СрочныеОбязательства);
            report.Gifts = LoadGiftsFromXsbModel(_declaration.Подарки);

            report.FinanceDigitalRights = LoadFinanceDigitalRightsFromXsbModel(_declaration.ЦифровыеАктивы);
            report.UtilityDigitalRights = LoadUtilityDigitalRightsFromXsbModel(_declaration.ЦифровыеУтилитарныеПрава);
            report.DigitalCurrency = LoadDigitalCurrencyFromXsbModel(_declaration.ЦифроваяВалюта);

            report.TotalCost = (double)_declaration.СуммарнаяДекларированнаяСтоимостьЦенныхБумаг;
            // A missing printer name is stored as an empty string so later code never sees null
            // here.
            report.PrinterName = titleSheet.НазваниеПринтера ?? "";

            return report;
        }

        private SubmitDeclarationReasons GetSubmitDeclarationReasonFromString(string reason)
        {
            // Both checks are exact, case-sensitive string comparisons.
            if (reason == "ВРамкахДекларационнойКомпании")
                return SubmitDeclarationReasons.DeclarationCampaign;
            if (reason == "ВРамкахРассмотренияКандидатаНаГосударственнуюДолжность")
                return SubmitDeclarationReasons.Candidate;

            return SubmitDeclarationReasons.Other;
        }

        private List<FinancialObligation> LoadFinancialObligationFromXsbModel(ObservableCollection<СрочноеОбязательство> finObligationCollection)
        {
            var list = new List<FinancialObligation>();

            // One FinancialObligation is built per source element, in source order.
            foreach (var obligation in finObligationCollection)
            {
                var obligationItem = new FinancialObligation();
                obligationItem.Content = obligation.СодержаниеОбязательства;
                obligationItem.CreditorOrDebtor = obligation.ВтораяСторонаОбязательстваДляПечати;
                obligationItem.Grounds = obligation.ОснованиеВозникновения;
                // A missing sum or size becomes 0, so zero and "not given" cannot be told apart in
                // the report.
                obligationItem.Sum = (double)(obligation.СуммаОбязательства ?? 0);
                obligationItem.Size = (double)(obligation.РазмерОбязательства ?? 0);
                obligationItem.Conditions = obligation.УсловиеОбязательства;
                obligationItem.СрочноеОбязательство = obligation;

                list.Add(obligationItem);
            }

            return list;
        }

        private List<RealAssetObligation> LoadRealAssetObligationFromXsbModel(ObservableCollection<Пользование> usageCollection)
        {
            var list = new List<RealAssetObligation>();

            foreach (var usage in usageCollection)
            {
                var realObl = new RealAssetObligation();
                realObl.RealAsset = new RealAsset();
                НедвижимоеИмущество realEstate = usage.НедвижимоеИмущество;
                // The property may be null. In that case the type falls through to
                // RealAssetTypes.Other, and area and address stay null because of the
                // null-conditional reads.
                realObl.RealAsset.Type = GetRealAssetTypeFromXsbModel(realEstate);
                realObl.RealAsset.Area = realEstate?.ПлощадьДляПечати;
                realObl.RealAsset.Address = realEstate?.МестонахождениеИмущества?.ДляПечати;
                realObl.RealAsset.Description = usage.НаименованиеНедвижимогоИмуществаСПояснением;
                // The same basis of use goes to both the nested RealAsset.Ground and the
                // obligation's own Grounds.
                realObl.RealAsset.Ground = usage.ОснованиеПользования;
                realObl.Grounds = usage.ОснованиеПользования;
                realObl.FIO = usage.ФИО;
                // A missing birth date becomes default(DateTime), not null.
                realObl.BirthDate = usage.ДатаРождения ?? new DateTime();
                realObl.LegalEntity = usage.НаименованиеЮрЛица;
                realObl.INN = usage.ИНН;
                realObl.OGRN = usage.ОГРН;
                realObl.SecondParticipant = usage.СторонаПредоставившаяИмущество;
                realObl.TypeAndPeriod = usage.ВидИСрокиПользованияДляПечати;
                realObl.Пользование = usage;

                list.Add(realObl);
            }

            return list;
        }

        private List<NegotiablePaper> LoadNegotiablePaperFromXsbModel(ObservableCollection<ЦеннаяБумага> papersCollection)
        {
            var list = new List<NegotiablePaper>();

            foreach (var paper in papersCollection)
            {
                var negPaper = new NegotiablePaper();
                negPaper.Type = paper.ВидЦеннойБумагиДляПечати;
                // Nullable casts keep missing numbers as null here, unlike the obligation and
                // account loaders, which substitute 0.
                negPaper.NominalValue = (double?)paper.НоминальнаяВеличинаОбязательства;
                negPaper.TotalAmount = (double?)paper.ОбщееКоличество;
                negPaper.Issuer = paper.Эмитент;
                negPaper.TotalCost = (double?)paper.ОбщаяСтоимость;
                negPaper.ЦеннаяБумага = paper;

                list.Add(negPaper);
            }

            return list;
        }

        private List<ShareInBusiness> LoadShareInBusinessFromXsbModel(ObservableCollection<УчастиеВКоммерческихОрганизацияхИФондах> sharesCollection)
        {
            var list = new List<ShareInBusiness>();

            foreach (var share in sharesCollection)
            {
                var shareBus = new ShareInBusiness();
                // When КоммерческаяОрганизация is null, capital, name and address all come out
                // null, but the share and grounds are still copied.
                shareBus.OrganizationCapital = (double?)(share.КоммерческаяОрганизация?.УставнойКапитал);
                shareBus.OrganizationName = share.КоммерческаяОрганизация?.НаименованиеИОрганизационноПравоваяФормаДляПечати;
                shareBus.OrganizationAddress = share.КоммерческаяОрганизация?.ЮридическийАдрес?.ДляПечати;
                shareBus.MarketShare = share.ДоляУчастияДляПечати;
                shareBus.Grounds = share.ОснованиеУчастия;
                shareBus.УчастиеВКоммерческихОрганизацияхИФондах = share;
                list.Add(shareBus);
            }

            return list;
        }

        private void LoadAssetFromXsbModel(ObservableCollection<Собственность> propertyCollection, List<Asset> list)
        {
            // Each property yields exactly one Asset appended to the caller's list. CreateAsset
            // picks RealAsset or Movable, and the branches below fill in the subtype fields.
            foreach (var property in propertyCollection)
            {
                Asset asset = CreateAsset(property);

                // Заполнить название вида имущества
                asset.FormOfOwnership = property.ВидСобственностиДляПечати;

                if (asset is RealAsset real)
                {
                    // CreateAsset returns RealAsset only when Имущество is НедвижимоеИмущество, so
                    // this cast is not null inside this branch.
                    НедвижимоеИмущество realEstate = property.Имущество as НедвижимоеИмущество;
                    real.Address = realEstate.МестонахождениеИмущества?.ДляПечати;
                    real.Area = realEstate.ПлощадьДляПечати;
                    real.Description = realEstate.НаименованиеНедвижимогоИмуществаСПояснением;
                    real.Ground = property.ОснованиеПриобретенияИИсточникСредств;
                    real.Собственность = property;
                }
                else if (asset is Movable movable)
                {
                    // Movable is also built for any Имущество that is not real estate, including
                    // null, so the cast can fail and the reads below are null-conditional.
                    ТранспортноеСредство transportVehicle = property.Имущество as ТранспортноеСредство;
                    movable.Description = transportVehicle?.НаименованиеИМаркаТранспортногоСредстваДляПечати;
                    movable.PlaceOfRegistration = transportVehicle?.МестоРегистрации;
                    movable.Собственность = property;
                }

                list.Add(asset);
            }
        }

        private IdentityTypes GetIdentityTypeFromString(string idType)
        {
            // Lowercasing makes the match case-insensitive against the all-lowercase literals
            // below. Any string that matches none of them maps to Passport.
            string str = idType.ToLower();
            if (str == "свидетельствоорождении")
                return IdentityTypes.BirthCertificate;
            if (str == "иностранныйдокумент")
                return IdentityTypes.ForeignDocument;
            return str == "другое" ? IdentityTypes.Other : IdentityTypes.Passport;
        }

        private Person LoadPerson(Ownership ownership)
        {
            var person = new Person();

            // Self selects the declarant's data block; every other ownership value selects the
            // relative's block.
            var pd = ownership == Ownership.Self ? _declaration.ТитульныйЛист.ЛичныеДанныеЗаявителя : _declaration.ТитульныйЛист.ЛичныеДанные;
            var id = pd.ДокументУдостоверяющийЛичность;

            // The display name drops the patronymic when ОтчествоОтсутствует is set. The name
            // inside Identity further down always keeps Отчество.
            person.Name = new PersonName(id.Имя, id.Фамилия, id.ОтчествоОтсутствует ? null : id.Отчество);
            person.BirthDay = id.ДатаРождения;

            string idCountry = "";
            string idDescription = "";

            // Country and note are read only when the type string says foreign and the runtime
            // object really is ИностранныйДокумент. If either check fails, both stay empty
            // strings.
            if (GetIdentityTypeFromString(id.Тип) == IdentityTypes.ForeignDocument && id is ИностранныйДокумент doc)
            {
                idCountry = doc.Страна;
                idDescription = doc.Примечание;
            }
            else if (GetIdentityTypeFromString(id.Тип) == IdentityTypes.Other && id is ДругойДокумент document)
            {
                idDescription = document.Примечание;
            }

            person.Identity = new Identity(GetIdentityTypeFromString(id.Тип), id.ОрганВыдавшийДокумент, id.Серия, id.Номер, new PersonName(id.Имя, id.Фамилия, id.Отчество), id.ДатаВыдачи, id.ДатаРождения, idDescription, idCountry);

            // Sex is stored as the enum member name text.
            person.ReserveDataSex = id.Пол.ToString();
            person.ReserveDataSnils = pd.СНИЛС;

            // регистрация
            var reg = pd.Регистрация;
            // Without a registration record, both the printed address and the serialized reserve
            // address stay unset.
            if (reg != null)
            {
                person.Address = reg.ДляПечати;
                // The printed address, set just above, is passed in as the last argument, so it
                // must be assigned first.
                person.ReserveDataAddress = ReserveData.Address.SerializeToString(reg.Страна, reg.Индекс, reg.Регион, reg.Район, reg.Город, reg.Улица, reg.Дом, reg.Корпус, reg.Строение, reg.Квартира, reg.ДополнительнаяИнформация, person.Address);
            }

            // Место работы
            var job = pd.МестоРаботы;
            if (job != null)
            {
                // Only the exact text "Да" counts as employed. In that case the organization name
                // is stored, and the occupation below takes the position instead of the kind of
                // activity.
                if (job.Имеется == "Да")
                {
                    person.Workplace = job.НазваниеОрганизации;
                }

                person.Occupation = job.Имеется == "Да" ? job.Должность : job.РодЗанятийДляПечати;
                // The position applied for is copied whether or not a workplace exists.
                person.Pretendent = job.ДолжностьПретендуемая;
            }

            return person;
        }

        private Ownership GetOwnership(ЗаполняетсяНа? ownership, Пол? declarantSex)
        {
            // For a spouse, the relative's role depends on the declarant's sex: a male declarant
            // gives Wife, and any other value gives Husband.
            if (ownership == ЗаполняетсяНа.СупругойСупруга)
            {
                if (!declarantSex.HasValue)
                {
                    // A spouse declaration without a known declarant sex cannot be assigned a
                    // role, so loading stops with an exception.
                    throw new Exception("Не указан пол");
                }

                return declarantSex == Пол.Мужчина ? Ownership.Wife : Ownership.Husband;
            }

            if (ownership == ЗаполняетсяНа.НесовершеннолетнимРебенком)
                return Ownership.Child;

            // A null value or any other filling option counts as filled for the declarant.
            return Ownership.Self;
        }

        private string GetTextFromNodeByAttribute(XmlNode node, string attributeValue)
        {
            var attributeNode = node.SelectSingleNode($"Атрибут[@Имя=\"{attributeValue}\"]");

            if (attributeNode == null)
                return string.Empty;

            return attributeNode.InnerText;
        }

        private XmlNode GetXmlSingleNode(string xPath)
        {
            return _xml.SelectSingleNode(xPath);
        }

        private XmlNodeList GetNodes(string xPath)
        {
            return _xml.SelectNodes(xPath);
        }

        private List<ProfitSource> LoadProfitFromXsbModel(ObservableCollection<Доход> incomes)
        {
            var list = new List<ProfitSource>();

            // Each income becomes one ProfitSource in source order. ВеличинаДохода.Value is read
            // unconditionally, so every income must carry an amount.
            foreach (var income in incomes)
            {
                // The third constructor argument is false only for ИнойДоход and rental income,
                // and true for every other income kind.
                var ps = new ProfitSource(income.СведениеОДоходе, (double)income.ВеличинаДохода.Value, !(income is ИнойДоход || income is ДоходПолученныйОтСдачиИмуществаВАренду));
                switch (income)
                {
                    case ДоходОтВкладовВБанкахИИныхКредитныхОрганизациях _:
                    case ДоходОтИнойТворческойДеятельности _:
                    case ДоходОтПедагогическойИНаучнойДеятельности _:
                    case ДоходОтЦенныхБумагИДолейУчастияВКоммерческихОрганизациях _:
                    case ДоходПолученныйОтСдачиИмуществаВАренду _:
                    // The six income kinds listed here keep no ShortName; every other kind gets
                    // its КатегорияДохода as ShortName.
                    case ДоходПоОсновномуМестуРаботы _:
                        break;
                    default:
                        ps.ShortName = income.КатегорияДохода;
                        break;
                }
                ps.Доход = income;
                list.Add(ps);
            }

            return list;
        }

        private string LoadPrinterNameFromXml(XmlNode node)
        {
            if (node == null)
            {
                return string.Empty;
            }

            return node.InnerText;
        }

        private List<Purchasing> LoadExpensesFromXsbModel(ObservableCollection<Расход> expenses)
        {
            var list = new List<Purchasing>();

            foreach (var expense in expenses)
            {
                // These defaults stay in place for any expense kind the switch does not match:
                // type OtherRealAsset and empty strings for the text fields.
                var type = PurchasingAssetTypes.OtherRealAsset;
                string name = "";
                string ground = "";
                string moneySource = "";
                string realEstateDescription = "";

                switch (expense)
                {
                    case РасходНаПриобретениеЗемельногоУчастка landExpense:
                        name = landExpense.ЗемельныйУчасток?.НаименованиеИмущества;
                        ground = landExpense.ОснованиеПриобретения;
                        moneySource = landExpense.ИсточникСредствДляПечати;
                        // Land purchases also store the description without the address, which
                        // becomes the purchasing's ShortDescription below.
                        realEstateDescription = landExpense.ЗемельныйУчасток.НаименованиеИмуществаБезАдреса;
                        type = PurchasingAssetTypes.GroundArea;
                        break;
                    case РасходНаПриобретениеТранспортногоСредства vehicleExpense:
                        name = vehicleExpense.Наименование;
                        ground = vehicleExpense.ОснованиеПриобретения;
                        moneySource = vehicleExpense.ИсточникСредствДляПечати;
                        type = PurchasingAssetTypes.Vehical;
                        break;
                    case РасходНаПриобретениеЦенныхБумаг paperExpense:
                        name = paperExpense.Наименование;
                        ground = paperExpense.ОснованиеПриобретения;
                        moneySource = paperExpense.ИсточникСредствДляПечати;
                        type = PurchasingAssetTypes.CapitalIssues;

                        var paper = paperExpense.ЦенныеБумагиИлиУчастиеВКоммерческихОрганизацияхИФондах as ЦеннаяБумага;
                        // A securities purchase without its own name gets a description built from
                        // the linked security, but only when that link is a ЦеннаяБумага.
                        if (paper != null && string.IsNullOrEmpty(name))
                        {
                            name = ПолучитьОписаниеДляЦеннойБумаги(paper);
                        }

                        break;
                    case РасходНаПриобретениеЦифровогоФинансовогоАктива digitalAssetExpense:
                        name = digitalAssetExpense.Наименование;
                        ground = digitalAssetExpense.ОснованиеПриобретения;
                        moneySource = digitalAssetExpense.ИсточникСредствДляПечати;
                        type = PurchasingAssetTypes.FinanceDigitalAssets;
                        break;
                    case РасходНаПриобретениеЦифровойВалюты currencyExpense:
                        name = currencyExpense.Наименование;
                        ground = currencyExpense.ОснованиеПриобретения;
                        moneySource = currencyExpense.ИсточникСредствДляПечати;
                        type = PurchasingAssetTypes.DigitalCurrency;
                        break;
                    case РасходНаПриобретениеИногоНедвижимогоИмущества realEstateExpense:
                        ground = realEstateExpense.ОснованиеПриобретения;
                        moneySource = realEstateExpense.ИсточникСредствДляПечати;
                        name = realEstateExpense.ИноеНедвижимоеИмущество?.НаименованиеИмущества;
                        realEstateDescription = realEstateExpense.ИноеНедвижимоеИмущество?.НаименованиеИмуществаБезАдреса;
                        type = PurchasingAssetTypes.OtherRealAsset;
                        break;
                }
                // The deal sum is converted to double? so a missing sum stays null.
                var purchasing = new Purchasing(type, (double?)expense?.СуммаСделки, moneySource, ground, name);
                purchasing.ShortDescription = realEstateDescription;
                purchasing.Расход = expense;

                list.Add(purchasing);
            }

            return list;
        }

        private GiftAssetTypes GetGiftAssetType(Подарок gift)
        {
            // Checks run in this order, and the first matching subtype wins. Any gift matching
            // none of them, including a plain Подарок, is typed OtherRealAsset.
            if (gift is ПодарокЗемельныйУчасток)
                return GiftAssetTypes.GroundArea;
            if (gift is ПодарокТранспортноеСредство)
                return GiftAssetTypes.Vehical;
            if (gift is ПодарокЦенныеБумаги)
                return GiftAssetTypes.CapitalIssues;
            if (gift is ПодарокЦифровыеФинансовыеАктивы)
                return GiftAssetTypes.FinanceDigitalAssets;
            if (gift is ПодарокЦифровыеИныеПрава)
                return GiftAssetTypes.OtherDigitalRights;
            if (gift is ПодарокЦифровыеУтилитарныеПрава)
                return GiftAssetTypes.UtilityDigitalRights;
            return gift is ПодарокЦифроваяВалюта ? GiftAssetTypes.DigitalCurrency : GiftAssetTypes.OtherRealAsset;
        }

        private Asset CreateAsset(Собственность property)
        {
            Asset asset;
            // The test is on the runtime type of Имущество. Anything that is not real estate, null
            // included, is treated as a movable asset.
            if (property.Имущество is НедвижимоеИмущество)
            {
                asset = new RealAsset();
                var assetBase = (RealAsset)asset;
                var realEstate = property.Имущество as НедвижимоеИмущество;

                assetBase.Type = GetRealAssetTypeFromXsbModel(realEstate);
            }
            else
            {
                asset = new Movable();
                var assetBase = (Movable)asset;
                var vehicle = property.Имущество as ТранспортноеСредство;

                // The vehicle cast above may yield null, and GetMovableTypeFromXsbModel then
                // returns MovableTypes.Other.
                assetBase.Type = GetMovableTypeFromXsbModel(vehicle);
            }

            return asset;
        }

        private MovableTypes GetMovableTypeFromXsbModel(ТранспортноеСредство vehicle)
        {
            // A null vehicle gives a null kind, which matches no case and returns Other.
            var vehicleType = vehicle?.ВидТранспортногоСредства;

            switch (vehicleType)
            {
                // Motor boats and general water transport share one enum value.
                case "МоторнаяЛодка":
                    return MovableTypes.WaterTransport;
                case "МототранспортноеСредство":
                    return MovableTypes.MotoVehicle;
                case "ЛегковойАвтомобиль":
                    return MovableTypes.Car;
                case "ГрузовойАвтомобиль":
                    return MovableTypes.Truck;
                case "СельскохозяйственнаяТехника":
                    return MovableTypes.AgriculturalVehicle;
                case "ВодныйТранспорт":
                    return MovableTypes.WaterTransport;
                case "ВоздушныйТранспорт":
                    return MovableTypes.AirTransport;
                default:
                    return MovableTypes.Other;
            }
        }

        private RealAssetTypes GetRealAssetTypeFromXsbModel(НедвижимоеИмущество realEstate)
        {
            // A null property gives a null kind and therefore RealAssetTypes.Other.
            var realEstateType = realEstate?.ВидНедвижимогоИмущества;

            switch (realEstateType)
            {
                case "ЗемельныйУчасток":
                    return RealAssetTypes.GroundArea;
                case "Гараж":
                    return RealAssetTypes.Garage;
                case "Квартира":
                    return RealAssetTypes.Flat;
                // Four spellings of country house or dwelling house all map to House.
                case "Дача":
                case "ДачныйДом":
                case "ЖилойДомИлиДача":
                case "ЖилойДом":
                    return RealAssetTypes.House;
                default:
                    return RealAssetTypes.Other;
            }
        }

        private List<Account> LoadAccountsFromXsbModel(ObservableCollection<Счет> accountsXsbModel)
        {
            var list = new List<Account>();

            foreach (var account in accountsXsbModel)
            {
                var accountItem = new Account();
                accountItem.LendingAgencyNameAndAddress = account.КредитнаяОрганизацияДляПечати;
                accountItem.TypeAndCurrency = account.ВидСчетаИВалютаДляПечати;
                // The printable opening date is parsed with Russian culture rules, so "15.03.2020"
                // reads as 15 March 2020. Text that does not parse, such as an empty string, gives
                // null instead of throwing.
                accountItem.OpeningDate = DateTime.TryParse(account.ДатаОткрытияСчетаДляПечати, new CultureInfo("ru-RU"), DateTimeStyles.None, out var result) ? new DateTime?(result) : new DateTime?();
                // A missing balance is stored as 0.
                accountItem.Balance = (double)(account.ОстатокНаСчете ?? 0);
                accountItem.CashDeposit = account.СуммаПоступившихСредствДляПечати;
                accountItem.Счет = account;

                list.Add(accountItem);
            }

            return list;
        }

        private List<UtilityDigitalRights> LoadUtilityDigitalRightsFromXsbModel(ObservableCollection<ЦифровыеУтилитарныеПрава> digRightsCollection)
        {
            var list = new List<UtilityDigitalRights>();

            // Each source element maps to one UtilityDigitalRights; values are copied as they are,
            // with no conversion or defaults.
            foreach (var dr in digRightsCollection)
            {
                var drr = new UtilityDigitalRights();
                drr.RightsName = dr.УникальноеУсловноеОбозначение;
                drr.PurchaseDate = dr.ДатаПриобретения;
                drr.DisposeDate = dr.ДатаОтчуждения;
                drr.InvestmentBulk = dr.ОбъемИнвестиций;
                drr.OperatorName = dr.НаименованиеОператора;
                drr.OperatorINN = dr.ИННОператора;
                drr.OperatorOGRN = dr.ОГРНОператора;
                drr.ЦифровыеУтилитарныеПрава = dr;

                list.Add(drr);
            }

            return list;
        }

        private List<DigitalCurrency> LoadDigitalCurrencyFromXsbModel(ObservableCollection<ЦифроваяВалюта> digCurCollection)
        {
            var list = new List<DigitalCurrency>();

            // Each currency holding maps to one DigitalCurrency, copied field by field.
            foreach (var currency in digCurCollection)
            {
                var currencyItem = new DigitalCurrency();
                currencyItem.CurrencyName = currency.НаименованиеЦифровойВалюты;
                currencyItem.PurchaseDate = currency.ДатаПриобретения;
                currencyItem.DisposeDate = currency.ДатаОтчуждения;
                currencyItem.TotallyAmount = currency.ОбщееКоличество;
                currencyItem.IdentityNumber = currency.ИдентификационныйНомер;
                currencyItem.TransactionDate = currency.ДатаТранзакции;
                currencyItem.ЦифроваяВалюта = currency;

                list.Add(currencyItem);
            }

            return list;
        }

        private List<Gift> LoadGiftsFromXsbModel(ObservableCollection<Подарок> giftsCollection)
        {
            var list = new List<Gift>();

            foreach (var gift in giftsCollection)
            {
                var giftItem = new Gift();
                giftItem.Type = GetGiftAssetType(gift);
                giftItem.Description = gift.НаименованиеИмущества;
                // A missing short description becomes an empty string, while the full description
                // may stay null.
                giftItem.ShortDescription = gift.НаименованиеИмуществаБезАдреса ?? "";
                giftItem.Receiver = gift.ПриобретательИмущества;
                giftItem.Grounds = gift.ОснованиеОтчуждения;

                list.Add(giftItem);
            }

            return list;
        }

        private List<FinanceDigitalRights> LoadFinanceDigitalRightsFromXsbModel(ObservableCollection<ЦифровойАктив> digAssetsCollection)
        {
            var list = new List<FinanceDigitalRights>();

            foreach (var da in digAssetsCollection)
            {
                // The runtime type picks the report class: ЦифровоеПраво yields
                // OtherDigitalRights, and every other ЦифровойАктив yields FinanceDigitalAssets.
                // Both share the fields set below.
                FinanceDigitalRights drr = da is ЦифровоеПраво ? new OtherDigitalRights() : new FinanceDigitalAssets();
                drr.RightsName = da.Наименование;
                drr.PurchaseDate = da.ДатаПриобретения;
                drr.TotallyAmount = da.ОбщееКоличество;
                drr.OperatorName = da.НаименованиеОператора;
                drr.OperatorINN = da.ИННОператора;
                drr.OperatorOGRN = da.ОГРНОператора;

                list.Add(drr);
            }

            return list;
        }

        /// <summary>
        /// Описание (наименование, вид и данные, позволяющие идентифицировать бумагу)
        /// номинальная (в рублях) стоимость или нарицательная цена)
        /// общее количество (и в случае распределения символьная индивидуализация)
        /// Суммарная стоимость (в рублях)
        /// также общая величина обязательства)
        /// </summary>
        /// <param name="paper"></param>
        /// <returns></returns>
        private string ПолучитьОписаниеДляЦеннойБумаги(ЦеннаяБумага paper)
        {
            // Parts are appended with no separators between them. For a bond from issuer X with
            // nominal 1000 and no quantity, the result is "Вид ценной бумаги:
            // Облигация(X)Номинальная величина обязательства: 1 000,00 руб.". A blank kind or
            // issuer simply omits that part.
            StringBuilder result = new StringBuilder();
            string strPart = paper?.ВидЦеннойБумаги;
            if (!string.IsNullOrWhiteSpace(strPart))
                result.Append($"Вид ценной бумаги: {strPart}");
            strPart = paper?.Эмитент;
            if (!string.IsNullOrWhiteSpace(strPart))
                result.Append($"({strPart})");
            // A missing nominal value is printed as zero, so the nominal part is always present.
            var numPart = paper.НоминальнаяВеличинаОбязательства != null ? (double)paper.НоминальнаяВеличинаОбязательства.Value : 0;

            // A fresh non-user-overridden ru-RU culture is cloned into a writable format. It uses
            // a non-breaking space between digit groups and "руб." as the currency symbol.
            NumberFormatInfo nfi = new CultureInfo("ru-RU", false).NumberFormat;
            nfi.CurrencyGroupSeparator = "\u00A0";
            nfi.CurrencySymbol = "руб.";
            result.Append($"Номинальная величина обязательства: {numPart.ToString("C2", nfi)}");
            // The quantity is formatted with "N" under the current thread culture, not with the
            // ru-RU format above, so its separators can differ from the nominal value's.
            if (paper.ОбщееКоличество != null)
                result.Append($" Количество: {paper.ОбщееКоличество:N}");
            return result.ToString();
        }
    }
}
