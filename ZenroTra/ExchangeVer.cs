namespace ZenroTra
{
    public enum ExchangeVer
    {
        Exchange_Server_2013,
        Exchange_Server_2010,
        Exchange_Server_2007,
        Exchange_Server_2003
    }
}
