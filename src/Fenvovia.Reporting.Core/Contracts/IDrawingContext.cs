namespace Fenvovia.Reporting.Contracts
{
    using Fenvovia.Reporting.Primitives;
    using System.IO;

    /// <summary>Представляет интерфейс контекста рисования.</summary>
    public interface IDrawingContext
    {
        /// <summary>Рисует изображение в указанном месте.</summary>
        BkSize DrawImage(byte[] imageBytes, BkPoint location, BkRotation rotate);
        /// <summary>Рисует линию указанным карандашом.</summary>
        void DrawLine(BkPen pen, BkPoint point0, BkPoint point1);
        /// <summary>Рисует отформатированный текст в указанной на координатах начальной точки.</summary>
        void DrawText(IFormattedText formattedText, IPoint origin, float RotationDegrees = 0);
        /// <summary>Рисует прямоугольник.</summary>
        void DrawRectangle(BkBrush? brush, BkPen? pen, BkRect rectangle);
        /// <summary>Добавляет трансформацию координат.</summary>
        void PushTransform(BkTransform transform);
        /// <summary>
        /// Добавляет D2D1_DRAW_TEXT_OPTIONS_NO_SNAP к флажку параметров отрисовки текста
        /// для предотвращения ёмкого не нужного пиксельсинга текста в шрифтах типо Courier New
        /// при отрисовке в квадрат не квадратного контекста рисования (letter).
        /// </summary>
        void PushGuidelineSet(double[] guidelinesX, double[] guidelinesY);
        /// <summary>Восстанавливает прежнее состояние контекста рисования.</summary>
        void Pop();
        /// <summary>Измеряет текст.</summary>
        /// <returns>Измеренный размер формата.</returns>
        ISize MeasureText(IFormattedText formattedText);
        /// <summary>Сохраняет страницу в поток.</summary>
        void Save(Stream stream);
        /// <summary>
        /// This is the file-name overload of Save(Stream).
        /// </summary>
        void Save(string filename);
        /// <summary>
        /// Each user colour is a byte, so its value is limited to 0 through 255.
        /// </summary>
        byte UserColor1 { get; set; }
        byte UserColor2 { get; set; }
        byte UserColor3 { get; set; }

        /// <summary>
        /// Only Png and Tiff are defined. An unset value reads as Png because Png is the zero
        /// value.
        /// </summary>
        OutputFormat OutputFileFormat { get; set; }
    }
}
