using Fenvovia.Reporting.ReportModel;
using QRLib;
using System;
using System.Linq;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Данные для формирования QR кода справки
    /// </summary>
    [Serializable]
    public class ReserveData
    {
        /// <summary>
        /// Тип справки (Определяет который из 4х полей СведенияОДоходахИНалогах будет заполняться при формировании декларации)
        /// </summary>
        public SpravkaType ТипСправки;

        /// <summary>
        /// ФИО декларанта
        /// </summary>
        public string Фио;

        /// <summary>
        /// Дата рождения декларанта
        /// </summary>
        public DateTime ДатаРождения;

        /// <summary>
        /// Данные документа удостоверяющего личность декларанта (Серия Номер)
        /// </summary>
        public string УдостоверениеЛичностиСерияНомер;

        /// <summary>
        /// Дата выдачи документа удостоверяющего личность декларанта
        /// </summary>
        public DateTime УдостоверениеЛичностиДатаВыдачи;

        /// <summary>
        /// Дата начала отчетного периода (начало срока представления справки)
        /// </summary>
        public DateTime ОтчетныйПериодНачало;

        /// <summary>
        /// Дата, по состоянию на которую заполняется справка
        /// </summary>
        public DateTime ДатаОтчета;

        /// <summary>
        /// На кого заполняется справка
        /// </summary>
        public Ownership ЗаполняетсяНа;

        /// <summary>
        /// ФИО Родственника
        /// </summary>
        public string РодственникФио;

        /// <summary>
        /// Дата рождения Родственника
        /// </summary>
        public DateTime РодственникДатаРождения;

        /// <summary>
        /// Адрес регистрации декларанта
        /// </summary>
        public string РегистрацияАдрес;

        /// <summary>
        /// Наименование организации из которой получена (будет получен) доход
        /// </summary>
        public string ЗанятостьНазваниеОрганизации;

        /// <summary>
        /// Должность декларанта в организаций (должен быть) получения дохода
        /// </summary>
        public string ЗанятостьДолжность;

        /// <summary>
        /// Дата подписи
        /// </summary>
        public DateTime ДатаПодписи;
        /// <summary>
        /// Количество листов приложения
        /// </summary>
        public int КоличествоЛистовПриложения;

        /// <summary>
        /// Наименование кадрового подразделения в которое подается справка
        /// </summary>
        public string НаименованиеКадровогоПодразделения;

        /// <summary>
        /// Основание подачи справки
        /// </summary>
        public string ОснованиеПодачиСправки;

        /// <summary>
        /// Пол декларанта (м/ж)
        /// </summary>
        public string Пол;

        /// <summary>
        /// Пол Родственника (м/ж)
        /// </summary>
        public string РодственникПол;

        /// <summary>
        /// СНИЛС декларанта
        /// </summary>
        public string Снилс;

        /// <summary>
        /// СНИЛС Родственника
        /// </summary>
        public string РодственникСнилс;

        /// <summary>
        /// One-letter codes written by Relation.Serialize for each SubmitDeclarationReasons value.
        /// "и" may be followed by ":" and a detail.
        /// </summary>
        public const string ConstDeclarationCampaign = "д";
        public const string ConstAward = "н";
        public const string ConstCandidate = "к";
        public const string ConstOther = "и";

        /// <summary>
        /// Explicit, so callers must cast. Fields are copied one by one, and ОснованиеПодачиСправки
        /// is passed on as already serialized text.
        /// </summary>
        public static explicit operator QRLib.Data.ReserveData(ReserveData src)
        {
            var dst = new QRLib.Data.ReserveData
            {
                Fio = src.Фио,
                Birthday = src.ДатаРождения,
                PassportData = src.УдостоверениеЛичностиСерияНомер,
                PassportIssueDate = src.УдостоверениеЛичностиДатаВыдачи,
                AccountingPeriodStart = src.ОтчетныйПериодНачало,
                AccountingDate = src.ДатаОтчета,

                FamilyMemberFio = src.РодственникФио,
                FamilyMemberBirthday = src.РодственникДатаРождения,

                Address = src.РегистрацияАдрес,
                OrganizationName = src.ЗанятостьНазваниеОрганизации,
                OrganizationPost = src.ЗанятостьДолжность,
                DocSubscriptionDate = src.ДатаПодписи,
                DocPageCount = src.КоличествоЛистовПриложения,
                DocDestination = src.НаименованиеКадровогоПодразделения,
                ReasonSendSparavka = src.ОснованиеПодачиСправки,
                Sex = src.Пол,
                FamilyMemberSex = src.РодственникПол,
                Snils = src.Снилс,
                FamilyMemberSnils = src.РодственникСнилс
            };

            // A type other than Основная or Уточняющая leaves SpecificType at the value the new
            // QRLib object starts with.
            switch (src.ТипСправки)
            {
                case SpravkaType.Основная:
                    dst.SpecificType = DocSpecificEnumType.Основная;
                    break;
                case SpravkaType.Уточняющая:
                    dst.SpecificType = DocSpecificEnumType.Уточняющая;
                    break;
                default:
                    break;
            }

            // Wife and Husband both map to Супруг; any other value leaves CostType unset.
            switch (src.ЗаполняетсяНа)
            {
                case Ownership.Self:
                    dst.CostType = CostEnumType.Декларант;
                    break;
                case Ownership.Child:
                    dst.CostType = CostEnumType.Ребенок;
                    break;
                case Ownership.Husband:
                case Ownership.Wife:
                    dst.CostType = CostEnumType.Супруг;
                    break;
                default:
                    break;
            }
            return dst;
        }

        /// <summary>
        /// Адрес регистрации человека
        /// </summary>
        public class Address
        {
            /// <summary>
            /// Single-character separator between the eleven address parts. Parts containing it
            /// cannot round-trip; see SerializeToString.
            /// </summary>
            private const string Separator = "&";

            /// <summary>
            /// Страна/Государство 
            /// </summary>
            public string Страна { get; private set; }



            /// <summary>
            /// Индекс почтового ведомства (ОПС)
            /// </summary>
			public string Индекс { get; private set; }

            /// <summary>
            /// Регион
            /// </summary>
			public string Регион { get; private set; }

            /// <summary>
            /// Район
            /// </summary>
			public string Район { get; private set; }

            /// <summary>
            /// Город
            /// </summary>
			public string Город { get; private set; }

            /// <summary>
            /// Улица
            /// </summary>
			public string Улица { get; private set; }

            /// <summary>
            /// Дом
            /// </summary>
			public string Дом { get; private set; }

            /// <summary>
            /// Корпус
            /// </summary>
			public string Корпус { get; private set; }

            /// <summary>
            /// Строение
            /// </summary>
			public string Строение { get; private set; }

            /// <summary>
            /// Квартира
            /// </summary>
			public string Квартира { get; private set; }

            /// <summary>
            /// Другие сведения
            /// </summary>
			public string ДопИнформация { get; private set; }

            /// <summary>
            /// Private, so instances come only from Parse.
            /// </summary>
            private Address() { }

            /// <summary>
            /// Выполняет сериализацию адреса (может быть использован для сериализации адреса Родственника)
            /// Если какая-либо часть адреса содержит разделитель, возвращает НераспознанныйАдрес
            /// </summary>
            public static string SerializeToString(string _Страна,
                string _Индекс,
                string _Регион,
                string _Район,
                string _Город,
                string _Улица,
                string _Дом,
                string _Корпус,
                string _Строение,
                string _Квартира,
                string _ДопИнформация,
                string _НераспознанныйАдрес)
            {
                // A part holding the separator would break the split back into eleven parts, so
                // the fallback text is returned unchanged. Null or empty parts are fine.
                if (new string[] { _Страна, _Индекс, _Регион, _Район, _Город, _Улица, _Дом, _Корпус, _Строение, _Квартира, _ДопИнформация }.Any(s => !string.IsNullOrEmpty(s) && s.Contains(Separator)))
                    return _НераспознанныйАдрес;
                // Order must match the indices in Parse. Null parts become empty; eleven empty
                // parts give "&&&&&&&&&&" (ten separators).
                return string.Join(Separator,
                    new string[] { _Страна, _Индекс, _Регион, _Район, _Город, _Улица, _Дом, _Корпус, _Строение, _Квартира, _ДопИнформация });
            }

            public static Address Parse(string str)
            {
                // StringSplitOptions.None keeps empty parts, so blank fields keep their positions.
                // A null str throws.
                var parts = str.Split(new string[] { Separator }, StringSplitOptions.None);

                // Any other count, such as a fallback address without separators, yields null.
                if (parts.Length == 11)
                {
                    return new Address
                    {
                        Страна = parts[0],
                        Индекс = parts[1],
                        Регион = parts[2],
                        Район = parts[3],
                        Город = parts[4],
                        Улица = parts[5],
                        Дом = parts[6],
                        Корпус = parts[7],
                        Строение = parts[8],
                        Квартира = parts[9],
                        ДопИнформация = parts[10]
                    };
                }

                return null;
            }
        }


        /// <summary>
        /// Основание подачи справки
        /// </summary>
        public class Relation
        {
            public static string Serialize(SubmitDeclarationReasons основаниеПодачи, string детализацияИное)
            {
                // Unknown enum values throw ArgumentException rather than producing an empty code.
                switch (основаниеПодачи)
                {
                    case SubmitDeclarationReasons.DeclarationCampaign:
                        return ConstDeclarationCampaign;
                    case SubmitDeclarationReasons.Award:
                        return ConstAward;
                    case SubmitDeclarationReasons.Candidate:
                        return ConstCandidate;
                    case SubmitDeclarationReasons.Other:
                        // Example: Other with detail "X" gives "и:X", and the detail is appended
                        // as is. A null or empty detail gives just "и".
                        if (!string.IsNullOrEmpty(детализацияИное))
                            return string.Format("{0}:{1}", ConstOther, детализацияИное);
                        else
                            return ConstOther;
                    default:
                        throw new ArgumentException(string.Format("Неизвестное основание подачи справки: {0}", основаниеПодачи));
                }
            }
        }

        /// <summary>
        /// Пол человека (м/ж)
        /// </summary>
        public class Sex
        {
            public static string Serialize(string sex)
            {
                // The match is exact and case-sensitive on the full words; anything else, null
                // included, gives null.
                switch (sex)
                {
                    case "Мужской":
                        return "м";
                    case "Женский":
                        return "ж";
                    default:
                        return null;
                }
            }
        }
    }
}
