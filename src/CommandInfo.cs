namespace NorlaDor
{
    /// <summary>
    /// 事务中执行的一条SQL
    /// </summary>
    public class CommandInfo
    {
    }
}
