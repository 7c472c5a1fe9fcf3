namespace Fenvovia.Reporting.Contracts
{
    /// <summary>
    /// Each implementation supplies its own drawing context for its output target, and callers draw
    /// through it.
    /// </summary>
    public interface IDeclarationControl
    {
        /// <summary>Имплементируется таким образом, чтобы создавался соответствующий контекст рисования (пдф или графическое изображение).</summary>
        IDrawingContext CreateDrawingContext();
    }
}
