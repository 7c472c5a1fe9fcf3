/*
 * Holds every section of one declaration and the data around it. LoadFromXml parses a package and
 * passes its first справка to LoadFromNorrivioXsbModel. That method lets
 * DeclarationXsbModelDataAccess build a separate Report, copies its property values onto this one,
 * then keeps a parsed copy of the package XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Справка о доходах, расходах, об имуществе и обязательствах имущественного характера.</summary>
    public class Report
    {
        /// <summary>XML пакета, из которого загружена справка.</summary>
        public XmlDocument Xml { get; set; }

        public Справка Справка { get; set; }

        public ReportingPeriod ReportingPeriod { get; set; }

        public bool IsUpdating { get; set; }

        public DateTime TimeStamp { get; set; }

        public SubmitDeclarationReasons Reason { get; set; }

        public string ReasonOther { get; set; }

        public DateTime SignDate { get; set; }

        public DateTime ReportDate { get; set; }

        public DateTime ModificationDate { get; set; }

        public int? SheetOfAppendixCount { get; set; }

        public string Addressee { get; set; }

        public Ownership Ownership { get; set; }

        public Person Declarant { get; set; }

        public Person Relation { get; set; }

        public Profit Profit { get; set; }

        public List<Purchasing> Expenses { get; set; }

        /// <summary>Недвижимое имущество и транспортные средства.</summary>
        public List<Asset> Asset { get; set; }

        public List<Account> Accounts { get; set; }

        public List<ShareInBusiness> ShareInBusiness { get; set; }

        public List<NegotiablePaper> OtherNegotiablePaper { get; set; }

        public List<RealAssetObligation> RealAssetObligation { get; set; }

        public List<FinancialObligation> FinancialObligation { get; set; }

        public List<Gift> Gifts { get; set; }

        public List<FinanceDigitalRights> FinanceDigitalRights { get; set; }

        public List<UtilityDigitalRights> UtilityDigitalRights { get; set; }

        public List<DigitalCurrency> DigitalCurrency { get; set; }

        /// <summary>Суммарная декларированная стоимость ценных бумаг.</summary>
        public double TotalCost { get; set; }

        public string PrinterName { get; set; }

        /// <summary>Загрузить справку из XML пакета с одной справкой.</summary>
        public void LoadFromXml(string xml)
        {
            var пакет = Norrivio.Xsb.UtilsImport.XmlImport.LoadPackage(xml);
            // Only the first справка in the package is loaded; the raw string is passed on so Xml
            // can be rebuilt from it.
            LoadFromNorrivioXsbModel(пакет.Справки[0], xml);
        }

        /// <summary>Загрузить справку из модели данных; <paramref name="xml"/> - XML пакета с этой справкой.</summary>
        public void LoadFromNorrivioXsbModel(Справка справка, string xml)
        {
            var report = new DeclarationXsbModelDataAccess(справка).LoadDeclaration();
            // Every public writable property of Report is copied from the loaded instance by
            // reflection, so a new property is picked up with no change here. List and object
            // values end up shared with the temporary report, not duplicated.
            foreach (var property in typeof(Report).GetProperties())
            {
                if (property.CanWrite)
                {
                    property.SetValue(this, property.GetValue(report));
                }
            }

            // Set after the copy loop, so it replaces whatever Xml the loaded report carried;
            // XmlDocument.LoadXml throws on malformed input.
            Xml = new XmlDocument();
            Xml.LoadXml(xml);
        }
    }
}
