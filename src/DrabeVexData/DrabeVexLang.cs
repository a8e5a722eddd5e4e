/*
 * Holds the app's user-facing strings as parallel arrays, one per text, each with five
 * translations in the same order: English, French, German, Spanish, Portuguese. A caller picks a
 * language by using one index across all arrays, so every array must keep the same length and
 * order.
 */
using System;

namespace DrareBex.DrabeVexData
{
    public static class DrabeVexLang
    {
        /// <summary>
        /// Adding a language means appending an entry to every array here; an array left shorter
        /// would throw IndexOutOfRangeException for that index.
        /// </summary>
        static public String[] AppName = { "Connection Tester", "Connection Tester", "Connection Tester", "Connection Tester", "Connection Tester" };
        /// <summary>
        /// The embedded newline splits each title over two lines wherever the view displaying it
        /// shows line breaks.
        /// </summary>
        static public String[] AppTitle = { "Quick and easy\nconnection test", "Test de connexion\nfacile et rapide", "Schneller und einfacher\nVerbindungstest", "Prueba de conexión\nrápida y sencilla", "Teste de conexão\nfácil e rápido" };
        static public String[] IconDevice = { "Device", "Appareil", "Gerät", "Dispositivo", "Dispositivo" };
        static public String[] IconLink = { "Link", "Liaison", "Verbindung", "Enlace", "Ligação" };
        static public String[] IconMobile = { "Mobile", "Mobile", "Mobil", "Móvil", "Móvel" };
        static public String[] IconOperator = { "Operator", "Opérateur", "Betreiber", "Operador", "Operador" };
        /// <summary>
        /// IconPrivNet stays "WiFi" in all five languages, while the WiFi array uses "WLAN" at the
        /// German index, so the two are not interchangeable.
        /// </summary>
        static public String[] IconPrivNet = { "WiFi", "WiFi", "WiFi", "WiFi", "WiFi" };
        static public String[] IconRouter = { "Router", "Routeur", "Router", "Router", "Router" };
        static public String[] IconStation = { "Station", "Station", "Station", "Estación", "Estação" };
        static public String[] IconWeb = { "Web", "Web", "Web", "Web", "Web" };
        static public String[] IconWww = { "www", "www", "www", "www", "www" };
        static public String[] Connection = { "Connection", "Connexion", "Verbindung", "Conexión", "conexão" };
        static public String[] WiFi = { "WiFi", "WiFi", "WLAN", "WiFi", "WiFi" };
        static public String[] Link = { "to operator", "à l'opérateur", "zum Betreiber", "al operador", "ao operador" };
        static public String[] Web = { "Web", "Web", "Web", "Web", "na Web" };
        static public String[] VeryFast = { "Very fast", "Très rapide", "Sehr schnell", "Muy rapido", "Muito rápido" };
        static public String[] Fast = { "Fast", "Rapide", "Schnell", "Rápido", "Rápido" };
        static public String[] Medium = { "Medium", "Moyenne", "Mittel", "Medio", "Médio" };
        static public String[] Slow = { "Slow", "Lente", "Langsam", "Lento", "Lento" };
        static public String[] VerySlow = { "Very slow", "Très lente", "Sehr langsam", "Muy lento", "Muito lento" };
        static public String[] NoResponse = { "No response", "Pas de réponse", "Keine Antwort", "Sin respuesta", "Sem resposta" };
    }
}
