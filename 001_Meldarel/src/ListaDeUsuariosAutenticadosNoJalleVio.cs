/*
 * One process-wide concurrent map of authenticated users, keyed by string and shared across
 * requests.
 */
using System.Collections.Concurrent;

public static class ListaDeUsuariosAutenticadosNoJalleVio
{
    public static readonly ConcurrentDictionary<string, CUsuariosAutenticadosJalleVio> Visitors = new ConcurrentDictionary<string, CUsuariosAutenticadosJalleVio>();
}
