/*
 * Picks an English or Russian action or string by the platform language that Init caches. Call
 * Init first, because both switch methods read that field.
 */
using System;
using System.Linq;

namespace PhoneClassLibrary1.Libwp8.Services
{
    public class LangService
    {
        string _lang;

        public void Init()
        {
            _lang = MobilePlatformSpecific.Globalization.GetLanguage();
        }

        public void SwitchActionByLang(Action en, Action ru)
        {
            // This is a substring test, so a code such as "ru-RU" also selects Russian.
            if (_lang.Contains("ru"))
            {
                ru.Invoke();
                return;
            }

            en.Invoke();
        }

        public string SwitchStringByLang(string en, string ru)
        {
            if (_lang.Contains("ru"))
            {
                return ru;
            }
            
            return en;
        }
    }
}
