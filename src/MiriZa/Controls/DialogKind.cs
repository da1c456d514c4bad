namespace MiriZa.Controls
{
    // Вид сообщения: обычное или об ошибке.
    public enum DialogKind
    {
        Info,
        Error
    }
}
