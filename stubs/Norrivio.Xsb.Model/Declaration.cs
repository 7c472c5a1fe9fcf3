// Stand-in for the outside library Norrivio.Xsb.Model (not served by any registry): the package and the title-page data of a declaration ("Справка БК").
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Norrivio.Xsb.Model
{
    public class Пакет
    {
        public ObservableCollection<Справка> Справки { get; set; } = new ObservableCollection<Справка>();

        public XElement GetXmlOld()
        {
            return new XElement("Пакет",
                PackageXml.Value("Версия", typeof(Пакет).Assembly.GetName().Version.ToString()),
                new XElement(PackageXml.Attribute, new XAttribute(PackageXml.Name, "Справки"), this.Справки.Select(x => x.GetXmlOld())));
        }
    }

    public class Справка
    {
        public СекцияТитульныйЛист ТитульныйЛист { get; set; } = new СекцияТитульныйЛист();
        public DateTime МеткаВремени { get; set; }
        public DateTime ДатаКоррекции { get; set; }
        public decimal СуммарнаяДекларированнаяСтоимостьЦенныхБумаг { get; set; }
        public ObservableCollection<Доход> Доходы { get; set; } = new ObservableCollection<Доход>();
        public ObservableCollection<Расход> Расходы { get; set; } = new ObservableCollection<Расход>();
        public ObservableCollection<Собственность> Недвижимость { get; set; } = new ObservableCollection<Собственность>();
        public ObservableCollection<Собственность> ТранспортныеСредства { get; set; } = new ObservableCollection<Собственность>();
        public ObservableCollection<ЦифровойАктив> ЦифровыеАктивы { get; set; } = new ObservableCollection<ЦифровойАктив>();
        public ObservableCollection<ЦифровыеУтилитарныеПрава> ЦифровыеУтилитарныеПрава { get; set; } = new ObservableCollection<ЦифровыеУтилитарныеПрава>();
        public ObservableCollection<ЦифроваяВалюта> ЦифроваяВалюта { get; set; } = new ObservableCollection<ЦифроваяВалюта>();
        public ObservableCollection<Счет> Счета { get; set; } = new ObservableCollection<Счет>();
        public ObservableCollection<УчастиеВКоммерческихОрганизацияхИФондах> Акции { get; set; } = new ObservableCollection<УчастиеВКоммерческихОрганизацияхИФондах>();
        public ObservableCollection<ЦеннаяБумага> ЦенныеБумаги { get; set; } = new ObservableCollection<ЦеннаяБумага>();
        public ObservableCollection<Пользование> Пользование { get; set; } = new ObservableCollection<Пользование>();
        public ObservableCollection<СрочноеОбязательство> СрочныеОбязательства { get; set; } = new ObservableCollection<СрочноеОбязательство>();
        public ObservableCollection<Подарок> Подарки { get; set; } = new ObservableCollection<Подарок>();

        /// <summary>The declaration as the factories query it: its own and the title-page values, then one Атрибут per section.</summary>
        public XElement GetXmlOld()
        {
            return new XElement("Справка",
                PackageXml.Fields(this, nameof(this.ТитульныйЛист)),
                PackageXml.Fields(this.ТитульныйЛист, nameof(СекцияТитульныйЛист.НазваниеПринтера)),
                PackageXml.Sections.Select(x => PackageXml.Section(x.Section, (IList)typeof(Справка).GetProperty(x.Property).GetValue(this))),
                new XElement(PackageXml.Attribute, new XAttribute(PackageXml.Name, nameof(СекцияТитульныйЛист.НазваниеПринтера)), this.ТитульныйЛист.НазваниеПринтера));
        }
    }

    public class СекцияТитульныйЛист
    {
        public DateTime ОтчетныйПериодНачало { get; set; }
        public DateTime ОтчетныйПериодКонец { get; set; }
        public bool Уточнение { get; set; }
        public string ОснованиеПодачиСправки { get; set; }
        public string ИноеОснованиеПодачиСправки { get; set; }
        public DateTime ДатаПодписи { get; set; }
        public DateTime ДатаОтчета { get; set; }
        public string КоличествоЛистовПриложения { get; set; }
        public string НаименованиеКадровогоПодразделения { get; set; }
        public ЗаполняетсяНа ЗаполняетсяНа { get; set; }
        public ЛичныеДанные ЛичныеДанныеЗаявителя { get; set; }
        public ЛичныеДанные ЛичныеДанные { get; set; }
        public string НазваниеПринтера { get; set; }
    }

    public enum ЗаполняетсяНа
    {
        Себя,
        СупругойСупруга,
        НесовершеннолетнимРебенком
    }

    public enum Пол
    {
        Мужчина,
        Женщина
    }

    public class ЛичныеДанные
    {
        public ДокументУдостоверяющийЛичность ДокументУдостоверяющийЛичность { get; set; }
        public string СНИЛС { get; set; }
        public Адрес Регистрация { get; set; }
        public МестоРаботы МестоРаботы { get; set; }
    }

    public class ДокументУдостоверяющийЛичность
    {
        public string Тип { get; set; }
        public string Фамилия { get; set; }
        public string Имя { get; set; }
        public string Отчество { get; set; }
        public bool ОтчествоОтсутствует { get; set; }
        public Пол? Пол { get; set; }
        public DateTime ДатаРождения { get; set; }
        public string Серия { get; set; }
        public string Номер { get; set; }
        public DateTime ДатаВыдачи { get; set; }
        public string ОрганВыдавшийДокумент { get; set; }
    }

    public class ИностранныйДокумент : ДокументУдостоверяющийЛичность
    {
        public string Страна { get; set; }
        public string Примечание { get; set; }
    }

    public class ДругойДокумент : ДокументУдостоверяющийЛичность
    {
        public string Примечание { get; set; }
    }

    public class Адрес
    {
        public string ДляПечати { get; set; }
        public string Страна { get; set; }
        public string Индекс { get; set; }
        public string Регион { get; set; }
        public string Район { get; set; }
        public string Город { get; set; }
        public string Улица { get; set; }
        public string Дом { get; set; }
        public string Корпус { get; set; }
        public string Строение { get; set; }
        public string Квартира { get; set; }
        public string ДополнительнаяИнформация { get; set; }
    }

    public class МестоРаботы
    {
        public string Имеется { get; set; }
        public string НазваниеОрганизации { get; set; }
        public string Должность { get; set; }
        public string РодЗанятийДляПечати { get; set; }
        public string ДолжностьПретендуемая { get; set; }
    }
}
