/*
 * Declares a delegate type for handlers that receive a config object.
 */
using UnityEngine;

public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
