// Stand-in for the outside library Norrivio.Xsb.Model (not served by any registry): the items of the declaration's sections.
using System;

namespace Norrivio.Xsb.Model
{
    public class Доход
    {
        public string СведениеОДоходе { get; set; }
        public decimal? ВеличинаДохода { get; set; }
        public string КатегорияДохода { get; set; }
    }

    public class ДоходПоОсновномуМестуРаботы : Доход { }
    public class ДоходОтПедагогическойИНаучнойДеятельности : Доход { }
    public class ДоходОтИнойТворческойДеятельности : Доход { }
    public class ДоходОтВкладовВБанкахИИныхКредитныхОрганизациях : Доход { }
    public class ДоходОтЦенныхБумагИДолейУчастияВКоммерческихОрганизациях : Доход { }
    public class ДоходПолученныйОтСдачиИмуществаВАренду : Доход { }
    public class ИнойДоход : Доход { }

    public class Расход
    {
        public decimal? СуммаСделки { get; set; }
        public string ОснованиеПриобретения { get; set; }
        public string ИсточникСредствДляПечати { get; set; }
    }

    public class ЗемельныйУчасток
    {
        public string НаименованиеИмущества { get; set; }
        public string НаименованиеИмуществаБезАдреса { get; set; }
    }

    public class ИноеНедвижимоеИмущество
    {
        public string НаименованиеИмущества { get; set; }
        public string НаименованиеИмуществаБезАдреса { get; set; }
    }

    public class РасходНаПриобретениеЗемельногоУчастка : Расход
    {
        public ЗемельныйУчасток ЗемельныйУчасток { get; set; }
    }

    public class РасходНаПриобретениеИногоНедвижимогоИмущества : Расход
    {
        public ИноеНедвижимоеИмущество ИноеНедвижимоеИмущество { get; set; }
    }

    public class РасходНаПриобретениеТранспортногоСредства : Расход
    {
        public string Наименование { get; set; }
    }

    public class РасходНаПриобретениеЦенныхБумаг : Расход
    {
        public string Наименование { get; set; }
        public object ЦенныеБумагиИлиУчастиеВКоммерческихОрганизацияхИФондах { get; set; }
    }

    public class РасходНаПриобретениеЦифровогоФинансовогоАктива : Расход
    {
        public string Наименование { get; set; }
    }

    public class РасходНаПриобретениеЦифровойВалюты : Расход
    {
        public string Наименование { get; set; }
    }

    public class Собственность
    {
        public string ВидСобственностиДляПечати { get; set; }
        public Имущество Имущество { get; set; }
        public string ОснованиеПриобретенияИИсточникСредств { get; set; }
    }

    public class Имущество { }

    public class НедвижимоеИмущество : Имущество
    {
        public string ВидНедвижимогоИмущества { get; set; }
        public string НаименованиеНедвижимогоИмуществаСПояснением { get; set; }
        public string ПлощадьДляПечати { get; set; }
        public Адрес МестонахождениеИмущества { get; set; }
    }

    public class ТранспортноеСредство : Имущество
    {
        public string ВидТранспортногоСредства { get; set; }
        public string НаименованиеИМаркаТранспортногоСредстваДляПечати { get; set; }
        public string МестоРегистрации { get; set; }
    }

    public class ЦифровойАктив
    {
        public string Наименование { get; set; }
        public DateTime? ДатаПриобретения { get; set; }
        public decimal? ОбщееКоличество { get; set; }
        public string НаименованиеОператора { get; set; }
        public string ИННОператора { get; set; }
        public string ОГРНОператора { get; set; }
    }

    public class ЦифровойФинансовыйАктив : ЦифровойАктив { }
    public class ЦифровоеПраво : ЦифровойАктив { }

    public class ЦифровыеУтилитарныеПрава
    {
        public string УникальноеУсловноеОбозначение { get; set; }
        public DateTime? ДатаПриобретения { get; set; }
        public DateTime? ДатаОтчуждения { get; set; }
        public decimal? ОбъемИнвестиций { get; set; }
        public string НаименованиеОператора { get; set; }
        public string ИННОператора { get; set; }
        public string ОГРНОператора { get; set; }
    }

    public class ЦифроваяВалюта
    {
        public string НаименованиеЦифровойВалюты { get; set; }
        public DateTime? ДатаПриобретения { get; set; }
        public DateTime? ДатаОтчуждения { get; set; }
        public decimal? ОбщееКоличество { get; set; }
        public string ИдентификационныйНомер { get; set; }
        public DateTime? ДатаТранзакции { get; set; }
    }

    public class Счет
    {
        public string КредитнаяОрганизацияДляПечати { get; set; }
        public string ВидСчетаИВалютаДляПечати { get; set; }
        public string ДатаОткрытияСчетаДляПечати { get; set; }
        public decimal? ОстатокНаСчете { get; set; }
        public string СуммаПоступившихСредствДляПечати { get; set; }
    }

    public class КоммерческаяОрганизация
    {
        public string НаименованиеИОрганизационноПравоваяФормаДляПечати { get; set; }
        public Адрес ЮридическийАдрес { get; set; }
        public decimal? УставнойКапитал { get; set; }
    }

    public class УчастиеВКоммерческихОрганизацияхИФондах
    {
        public КоммерческаяОрганизация КоммерческаяОрганизация { get; set; }
        public string ДоляУчастияДляПечати { get; set; }
        public string ОснованиеУчастия { get; set; }
    }

    public class ЦеннаяБумага
    {
        public string ВидЦеннойБумаги { get; set; }
        public string ВидЦеннойБумагиДляПечати { get; set; }
        public string Эмитент { get; set; }
        public decimal? НоминальнаяВеличинаОбязательства { get; set; }
        public decimal? ОбщееКоличество { get; set; }
        public decimal? ОбщаяСтоимость { get; set; }
    }

    public class Пользование
    {
        public НедвижимоеИмущество НедвижимоеИмущество { get; set; }
        public string НаименованиеНедвижимогоИмуществаСПояснением { get; set; }
        public string ОснованиеПользования { get; set; }
        public string ВидИСрокиПользованияДляПечати { get; set; }
        public string СторонаПредоставившаяИмущество { get; set; }
        public string ФИО { get; set; }
        public DateTime? ДатаРождения { get; set; }
        public string НаименованиеЮрЛица { get; set; }
        public string ИНН { get; set; }
        public string ОГРН { get; set; }
    }

    public class СрочноеОбязательство
    {
        public string СодержаниеОбязательства { get; set; }
        public string ВтораяСторонаОбязательстваДляПечати { get; set; }
        public string ОснованиеВозникновения { get; set; }
        public decimal? СуммаОбязательства { get; set; }
        public decimal? РазмерОбязательства { get; set; }
        public string УсловиеОбязательства { get; set; }
    }

    /// <summary>A gift of other real estate; the subclasses name the other kinds.</summary>
    public class Подарок
    {
        public string НаименованиеИмущества { get; set; }
        public string НаименованиеИмуществаБезАдреса { get; set; }
        public string ПриобретательИмущества { get; set; }
        public string ОснованиеОтчуждения { get; set; }
    }

    public class ПодарокЗемельныйУчасток : Подарок { }
    public class ПодарокТранспортноеСредство : Подарок { }
    public class ПодарокЦенныеБумаги : Подарок { }
    public class ПодарокЦифровыеФинансовыеАктивы : Подарок { }
    public class ПодарокЦифровыеИныеПрава : Подарок { }
    public class ПодарокЦифровыеУтилитарныеПрава : Подарок { }
    public class ПодарокЦифроваяВалюта : Подарок { }
}
