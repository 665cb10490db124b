/*
 * Fetches discipline nodes, and the part types under one discipline, from Searcher, which must be
 * set first or both methods throw InvalidOperationException. The sourceMode argument is ignored
 * here; overrides such as the filtering factory use it.
 */
using MagiQpdSrv;
using System;

namespace BrowserClient

{
  public interface IListItemFactory
  {
    CProductSearch Searcher { get; set; }

    CProductSearchItem[] FetchDisciplines(dataSourceIds sourceMode);
    CProductSearchItem[] FetchPartTypesOf(dataSourceIds sourceMode, CProductSearchItem discipline);
  }

  public class ListItemFactory : IListItemFactory
  {
    public CProductSearch Searcher { get; set; }

    public virtual CProductSearchItem[] FetchDisciplines(dataSourceIds sourceMode)
    {
      if (Searcher == null)
      {
        throw new InvalidOperationException("Searcher property must be set before using the method.");
      }
      // Starts as an empty array, so the caller gets an empty array rather than null if the
      // searcher never assigns the ref.
      CProductSearchItem[] disciplines = [];
      Searcher.getDisciplineNodes(ref disciplines);
      return disciplines;
    }

    public virtual CProductSearchItem[] FetchPartTypesOf(dataSourceIds sourceMode, CProductSearchItem discipline)
    {
      if (Searcher == null)
      {
        throw new InvalidOperationException("Searcher property must be set before using the method.");
      }

      if (discipline == null)
      {
        throw new ArgumentNullException("discipline");
      }

      // Any non-discipline node throws ArgumentException before the searcher is queried.
      if (!discipline.isDiscipline())
      {
        throw new ArgumentException("Given node must be discipline", "discipline");
      }

      CProductSearchItem[] parttypes = [];
      Searcher.getSubNodesOf(ref discipline, ref parttypes);
      return parttypes;
    }
  }
}
