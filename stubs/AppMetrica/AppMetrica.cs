// Stand-in for the Yandex AppMetrica Unity plugin: AppMetrica.Instance keeps reported events and revenue in memory.
using System.Collections.Generic;

public struct YandexAppMetricaReceipt
{
    public string Data;
    public string Signature;
}

public struct YandexAppMetricaRevenue
{
    public double Price;
    public string Currency;
    public YandexAppMetricaReceipt? Receipt;

    public YandexAppMetricaRevenue(double price, string currency) : this()
    {
        Price = price;
        Currency = currency;
    }
}

/// <summary>The activation settings; the project only names the type in ConfigUpdateHandler.</summary>
public struct YandexAppMetricaConfig
{
}

public interface IYandexAppMetrica
{
    void ReportEvent(string message, IDictionary<string, object> parameters);
    void ReportRevenue(YandexAppMetricaRevenue revenue);
}

public static class AppMetrica
{
    /// <summary>Keeps what was reported, in order, instead of sending it.</summary>
    public class Recorder : IYandexAppMetrica
    {
        public readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public readonly List<YandexAppMetricaRevenue> Revenues = new List<YandexAppMetricaRevenue>();

        public void ReportEvent(string message, IDictionary<string, object> parameters)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(message, parameters == null ? null : new Dictionary<string, object>(parameters)));
        }

        public void ReportRevenue(YandexAppMetricaRevenue revenue) { Revenues.Add(revenue); }
    }

    private static readonly Recorder _instance = new Recorder();

    public static IYandexAppMetrica Instance { get { return _instance; } }
}
