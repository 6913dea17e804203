using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

/// <summary>
/// Вывод расширенных ссылок в зависимости от настроек, 
/// настройки 
/// id - айди ссылки, можно вызывать из кода. При вызове с _catch будет перебегать на ссылку если не подойдет обычная, т.е. ссылка на app store не открылась, открывается ссылка на facebook страницу
/// platform - платформа на которой будет доступна ссылка
/// language -  язык системы на котором будет доступен ссылка
/// link - ссылка на которую будет перенаправлен игрок
/// </summary>
public static class ExtendedLinks
{
    private static LinksSetting[] _settings;

    static ExtendedLinks()
    {

        var data = ResourcesSystem.LoadCSVTables("Config - extended_links");
        if (data != null && data.ContainsKey("links"))
        {
            var links = data["links"];
            if (links.ContainsKey("id") && links.ContainsKey("platform") && links.ContainsKey("language") && links.ContainsKey("link"))
            {
                // All four columns are read by the id column's row count, so shorter columns would
                // throw.
                _settings = new LinksSetting[links["id"].Count];
                for (int i = 0; i < _settings.Length; i++)
                {
                    _settings[i] = new LinksSetting
                    {
                        Id = links["id"][i],
                        Language = links["language"][i],
                        Platform = links["platform"][i],
                        Link = links["link"][i]
                    };
                }

                return;
            }
        }
        
        SyrinoLogger.LogError("Config - extended_links or links table not found");
        // Empty settings keep lookups valid, so every id then reports not found.
        _settings = new LinksSetting[0];
    }

    public static void GoToLinkById(string id)
    {
        var link = FindLinkSettingByIdAndSettins(id);
        if (link == null)
        {
            SyrinoLogger.LogError("Link setting for id:" + id + " not found");
            return;
        }
        try
        {
            Application.OpenURL(link.Link);
        }
        catch (System.Exception e)
        {
            // The fallback id is the original id with _catch appended and is tried only when
            // opening throws.
            var linkCatch = FindLinkSettingByIdAndSettins(id + "_catch");
            if (linkCatch != null)
            {
                try
                {
                    Application.OpenURL(linkCatch.Link);
                }
                catch (System.Exception exceptionCatch)
                {
                    SyrinoLogger.LogError(exceptionCatch.Message);
                }

            }
        }
    }

    private static LinksSetting FindLinkSettingByIdAndSettins(string id)
    {
        for (int i = 0; i < _settings.Length; i++)
        {
            if (_settings[i].Id == id)
            {
                // None matches any platform or language; first matching row wins, so specific rows
                // must precede None rows with the same id.
                if (_settings[i].Platform != "None" && _settings[i].Platform != DeviceInfo.GetOS())
                {
                    continue;
                }
                
                if (_settings[i].Language != "None")
                {
                    if (_settings[i].Language != Application.systemLanguage.ToString())
                        continue;
                }
                
                return _settings[i];
            }
        }

        return null;
    }

    private class LinksSetting
    {
        public string Id;
        public string Platform;
        public string Language;
        public string Link;
    }
}
