/*
 * Narrows the discipline and part-type lists from the base factory, except in szClient mode where
 * they pass through unchanged. A part type is kept only if the searcher reports sub nodes for it,
 * and a discipline only if its filtered part-type list is non-empty. Because FetchDisciplines
 * calls the overridden FetchPartTypesOf, each discipline costs one sub-node query per part type.
 */
using MagiQpdSrv;
using System.Collections.Generic;

namespace BrowserClient
{
  public class FilteringListItemFactory : ListItemFactory
  {
    public override CProductSearchItem[] FetchDisciplines(dataSourceIds sourceMode)
    {
      CProductSearchItem[] discipline_list = base.FetchDisciplines(sourceMode);

      if (sourceMode == dataSourceIds.szClient) // No filtering necessary
      {
        return discipline_list;
      }

      List<CProductSearchItem> filtered_list = new List<CProductSearchItem>();

      foreach (CProductSearchItem disc in discipline_list)
      {
        // Virtual dispatch makes this the filtered override, so a discipline whose part types all
        // lack sub nodes is dropped too.
        if (FetchPartTypesOf(sourceMode, disc).Length > 0)
          filtered_list.Add(disc);
      }
      return filtered_list.ToArray();
    }

    public override CProductSearchItem[] FetchPartTypesOf(dataSourceIds sourceMode, CProductSearchItem discipline)
    {
      CProductSearchItem[] parttype_list = base.FetchPartTypesOf(sourceMode, discipline);

      if (sourceMode == dataSourceIds.szClient) // No filtering necessary
      {
        return parttype_list;
      }

      List<CProductSearchItem> filtered_list = new List<CProductSearchItem>();

      foreach (CProductSearchItem pt in parttype_list)
      {
        // getSubNodesOf takes the node by ref, and a foreach variable can't be passed by ref, so a
        // local copy is used.
        CProductSearchItem parttype = pt;
        CProductSearchItem[] sub_nodes = [];

        Searcher.getSubNodesOf(ref parttype, ref sub_nodes);
        if (sub_nodes.Length > 0)
          filtered_list.Add(pt);
      }
      return filtered_list.ToArray();
    }

  }
}
