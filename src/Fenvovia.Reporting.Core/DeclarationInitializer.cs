/*
 * Turns a Report into printable pages. Assigning Declaration runs CreateDeclaration, which stamps
 * the print time and builds one ReserveData from the report. It then runs one page factory per
 * section in a fixed order, from the title page through gifts. Run copies the shared report data
 * into each section's DTO, collects the pages each factory reports through PageCreated into one
 * list, and moves the next page number past that factory's EndPage so numbering continues across
 * sections. At the end, PagesCount is set and DeclarationCreated hands the list to subscribers,
 * while a DeclarationPrintingException goes to Error subscribers when there are any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.Factory;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Формирует страницы справки: запускает фабрики разделов в порядке документа и сообщает о готовых страницах.
    /// </summary>
    public class DeclarationInitializer : ICloneable
    {
        /// <summary>
        /// Size, padding and control are set once in the constructor and passed unchanged to every
        /// section factory.
        /// </summary>
        private readonly BkSize _pageSize;
        private readonly BkThickness _padding;
        private readonly IDeclarationControl _declarationControl;
        private Report _declaration;
        /// <summary>
        /// Rebuilt on each CreateDeclaration and attached to every section DTO by Run.
        /// </summary>
        private ReserveData _reserveData;
        private List<IPage> _pages;
        /// <summary>
        /// Start page for the next section factory: 1 before the first section, then one past the
        /// previous factory's EndPage.
        /// </summary>
        private int _nextPage;

        public DeclarationInitializer(BkSize pageSize, BkThickness padding, IDeclarationControl declarationControl)
        {
            _pageSize = pageSize;
            _padding = padding;
            _declarationControl = declarationControl;
        }

        /// <summary>Печатать полные описания (с адресами).</summary>
        public bool PrintAddress { get; set; }

        public event EventHandler<DeclarationCreatedEventArgs> DeclarationCreated;

        /// <summary>
        /// With no subscriber, a DeclarationPrintingException is not caught and reaches whoever set
        /// Declaration.
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// A new service is created for each report and shared by all section factories of that
        /// run.
        /// </summary>
        public BarcodeService Barcode { get; private set; }

        /// <summary>Число страниц справки.</summary>
        public int PagesCount { get; private set; }

        /// <summary>Дата и время печати.</summary>
        public DateTime PrintingTime { get; private set; }

        /// <summary>Справка; её установка формирует страницы.</summary>
        public Report Declaration
        {
            get => _declaration;
            set
            {
                // Stored before pages are built, so the getter returns the new report even if
                // building throws.
                _declaration = value;
                if (value == null)
                    return;

                // Only DeclarationPrintingException is caught, and only while Error has a
                // subscriber; every other exception propagates.
                try
                {
                    CreateDeclaration();
                }
                catch (DeclarationPrintingException ex) when (Error != null)
                {
                    Error(this, new ErrorEventArgs(ex));
                }
            }
        }

        /// <summary>
        /// Shallow copy: the clone shares the page list, barcode service, report, control and event
        /// subscribers with this instance.
        /// </summary>
        public object Clone() => MemberwiseClone();

        private void CreateDeclaration()
        {
            var r = _declaration;
            Barcode = new BarcodeService { Declaration = r };
            // Taken once, so every section DTO gets the same print time through Run.
            PrintingTime = DateTime.Now;
            _reserveData = CreateReserveData(r);
            // A fresh list and page counter for each run, so assigning another report starts from
            // an empty set numbered from 1.
            _pages = new List<IPage>();
            _nextPage = 1;
            // A null asset list counts as empty and is split below by runtime type into real
            // assets and vehicles; other null section lists are replaced by empty lists too, but
            // Profit is passed as is.
            var assets = r.Asset ?? new List<Asset>();

            // The title page factory takes no start page; _nextPage is 1 here, and Run moves it
            // past the title pages.
            Run(new FirstPageFactory(_pageSize, _padding, Barcode, _declarationControl), new FirstPageDto
            {
                Declarant = r.Declarant,
                Relation = r.Relation,
                Addressee = r.Addressee,
                ReportingPeriod = r.ReportingPeriod,
                IsUpdating = r.IsUpdating,
                ReportDate = r.ReportDate,
                Reason = r.Reason,
                SignDate = r.SignDate
            });
            // Each later factory gets _nextPage as left by the previous Run: if the title
            // factory's EndPage is 2, this factory receives 3.
            Run(new ProfitPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new ProfitDto { Profit = r.Profit, PrintAddress = PrintAddress, PrinterName = r.PrinterName });
            Run(new ExpensesPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new ExpensesDto { Expenses = r.Expenses ?? new(), PrintAddress = PrintAddress });
            Run(new RealAssetPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new RealAssetDto { RealAsset = assets.OfType<RealAsset>().ToList() });
            Run(new MovablePartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new MovableDto { Movable = assets.OfType<Movable>().ToList() });
            Run(new FinanceDigitalRightsPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new FinanceDigitalRightsDto { FinanceDigitalRights = r.FinanceDigitalRights ?? new() });
            Run(new UtilityDigitalRightsPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new UtilityDigitalRightsDto { UtilityDigitalRights = r.UtilityDigitalRights ?? new() });
            Run(new DigitalCurrencyPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new DigitalCurrencyDto { DigitalCurrency = r.DigitalCurrency ?? new() });
            Run(new AccountsPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new AccountsDto { Accounts = r.Accounts ?? new(), SignDate = r.SignDate });
            Run(new ShareInBusinessPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new ShareInBusinessDto { ShareInBusiness = r.ShareInBusiness ?? new() });
            Run(new NegotiablePaperPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new NegotiablePaperDto { NegotiablePaper = r.OtherNegotiablePaper ?? new(), TotalCost = r.TotalCost });
            Run(new RealAssetObligationPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new RealAssetObligationDto { RealAssetObligation = r.RealAssetObligation ?? new() });
            Run(new FinancialObligationPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new FinancialObligationDto { FinancialObligation = r.FinancialObligation ?? new(), SheetOfAppendixCount = r.SheetOfAppendixCount });
            // Последний раздел: GiftPartFactory сам отмечает последнюю страницу (IsLastPage, блок подписи).
            Run(new GiftPartFactory(_pageSize, _padding, _nextPage, Barcode, _declarationControl),
                new GiftDto { Gifts = r.Gifts ?? new(), PrintAddress = PrintAddress, SignDate = r.SignDate });

            // Set only after the last section, so PagesCount keeps its previous value while
            // sections are built.
            PagesCount = _pages.Count;
            DeclarationCreated?.Invoke(this, new DeclarationCreatedEventArgs(_pages));
        }

        /// <summary>Заполнить общие данные DTO, сформировать страницы раздела и собрать их.</summary>
        private void Run<T>(PageFactoryGeneric<T> factory, T data) where T : DtoBase
        {
            // These common fields are filled here, so the calls above set only each section's own
            // data.
            data.Xml = _declaration.Xml;
            data.PrintingTime = PrintingTime;
            data.Ownership = _declaration.Ownership;
            data.ReserveData = _reserveData;
            // Attached before PageData is set, so pages the factory reports in response are
            // caught; each one is marked as owned by this initializer.
            factory.PageCreated += (sender, e) =>
            {
                e.Page.Owner = this;
                _pages.Add(e.Page);
            };
            factory.PageData = data;
            // Read after PageData is set, so it reflects this section's pages and the next factory
            // continues after them.
            _nextPage = factory.EndPage + 1;
        }

        private static ReserveData CreateReserveData(Report r)
        {
            var declarant = r.Declarant;
            // Relative fields are filled only when the report is made for a family member; for
            // Self they stay null or default even if Relation is set.
            var relation = r.Ownership != Ownership.Self ? r.Relation : null;
            // Declarant, its Identity and ReportingPeriod must be non-null here; a missing
            // appendix sheet count becomes 0.
            return new ReserveData
            {
                ТипСправки = r.IsUpdating ? SpravkaType.Уточняющая : SpravkaType.Основная,
                Фио = declarant.Name.FullName,
                ДатаРождения = declarant.BirthDay,
                УдостоверениеЛичностиСерияНомер = declarant.Identity.FullNumber,
                УдостоверениеЛичностиДатаВыдачи = declarant.Identity.IssueDate,
                ОтчетныйПериодНачало = r.ReportingPeriod.Begin,
                ДатаОтчета = r.ReportDate,
                ЗаполняетсяНа = r.Ownership,
                РодственникФио = relation?.Name.FullName,
                РодственникДатаРождения = relation?.BirthDay ?? default,
                РодственникПол = SerializeSex(relation?.ReserveDataSex),
                РодственникСнилс = relation?.ReserveDataSnils,
                РегистрацияАдрес = declarant.ReserveDataAddress,
                ЗанятостьНазваниеОрганизации = declarant.Workplace,
                ЗанятостьДолжность = declarant.Occupation,
                ДатаПодписи = r.SignDate,
                КоличествоЛистовПриложения = r.SheetOfAppendixCount ?? 0,
                НаименованиеКадровогоПодразделения = r.Addressee,
                ОснованиеПодачиСправки = ReserveData.Relation.Serialize(r.Reason, r.ReasonOther),
                Пол = SerializeSex(declarant.ReserveDataSex),
                Снилс = declarant.ReserveDataSnils
            };
        }

        // Person.ReserveDataSex хранит имя значения Пол ("Мужчина"/"Женщина"), а Sex.Serialize ждёт "Мужской"/"Женский".
        private static string SerializeSex(string sex) =>
            ReserveData.Sex.Serialize(sex == "Мужчина" ? "Мужской" : sex == "Женщина" ? "Женский" : sex);
    }
}
