/*
 * Holds the child elements of a parent MetaElement, loaded row by row from MetaData, and answers
 * lookups of PL elements by group key. A lookup scans every loaded element's PL group keys once
 * per key and caches the result, including null for no match, in a dictionary created on first
 * use. Static members expose all cached elements and, from them, the accessible root windows
 * sorted by caption.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using nsEnums;

namespace nsMetaObjects
{
   public class MetaElements: List<MetaElement>
   {
       /// <summary>
       /// Any failure, including a null parent, is rethrown as a plain Exception whose message is a
       /// prefix plus the inner message; the inner exception's type and stack trace are not kept.
       /// </summary>
       public MetaElements(MetaElement parentElement, bool onlyPL = false)
       {
           try
           {
               if (parentElement == null) throw new Exception("Element rodič nemá nastavenú žiadnu hodnotu");
               this._onlyPL = onlyPL;

               foreach (DataRow dRow in MetaData.GetElements(parentElement, onlyPL))
               {
                   this.Add(MetaElement.Create(dRow, true));
               }
           }
           catch (Exception ex)
           {
               throw new Exception("Chyba pri inicializácii triedy MetaElements\n\n" + ex.Message);
           }
       }

       // Sú prvky iba PL?
       public bool OnlyPL { get { return this._onlyPL; } }
       private bool _onlyPL;

       // Najdene PL elementy
       private Dictionary<MetaGroupKey, MetaElement> FoundElementsPL
       {
           get 
           {
               if (this._foundElementsPL == null) this._foundElementsPL = new Dictionary<MetaGroupKey, MetaElement>();
               return this._foundElementsPL;
           }
       }
       private Dictionary<MetaGroupKey, MetaElement> _foundElementsPL;

       /// <summary>
       /// Returns false for a list not loaded as PL-only instead of throwing, but still throws
       /// through the indexer when two elements share the key.
       /// </summary>
       public bool Exists(MetaGroupKey groupKey)
       {
           // Elementy tejto klasy musia byt PL
           if (!this.OnlyPL) return false;

           return this[groupKey] != null;
       }
       // PL elemeny MUSIA byt ulozene v MetaElements
       public MetaElement this[MetaGroupKey groupKey]
       {
           get 
           {
               try
               {
                   // Elementy tejto klasy musia byt PL
                   if (!this.OnlyPL) throw new Exception("Elementy nie sú PL elementami");

                   // Referencny PL element nemusi byt najdeny
                   if (!this.FoundElementsPL.ContainsKey(groupKey))
                   {
                       // Nasledujuca cast je pomalym prehladavanim elementov ulozenych v tomto containeri

                       this.FoundElementsPL[groupKey] = null;

                       // Because null is stored before the scan, a key with no match stays cached
                       // as null and is never rescanned; the cache is not cleared when the list
                       // changes, so a key keeps the result from its first lookup.
                       foreach (MetaElement element in this)
                       {
                           foreach (MetaGroupKey ent in element.GroupKeys)
                           {
                               if (ent.Type == EGKType.PL)
                               {
                                   // Only PL-type keys take part. Example: if A has PL key K and B
                                   // has a non-PL key K, looking up K returns A and caches it, and
                                   // the next lookup of K skips the scan.
                                   if (groupKey == ent)
                                   {
                                       // A key matching PL group keys of two elements is an error,
                                       // not a first-match pick; the key is dropped from the cache
                                       // so later lookups report it again.
                                       if (this.FoundElementsPL[groupKey] != null)
                                       {
                                           this.FoundElementsPL.Remove(groupKey);
                                           throw new Exception("Nájdených príliš veľa PL elementov");
                                       }
                                       this.FoundElementsPL[groupKey] = element;
                                   }
                               }
                           }
                       }
                   }

                   // Null here means no element matched, whether found by this call or cached by
                   // an earlier one.
                   return this.FoundElementsPL[groupKey];
               }
               catch (Exception ex)
               {
                   throw new Exception("Chyba pri získavaní referencovaného PL elementu\n\n" + ex.Message);
               }
           }
       }

       // Vsetky načitane elementy
       public static MetaElement[] All { get { return MetaData.AllElementsCache; } }

       /// <summary>
       /// The iterator defers the query until enumeration, so each enumeration filters and sorts
       /// the array that All returns at that moment.
       /// </summary>
       public static IEnumerable<MetaElement> RootWindows
       {
           get
           {
               var sortedElements = from sortedElement in All
                                    where sortedElement.IsRootWindow
                                    && sortedElement.PriorAccessRight.AccessType != ElementAccessType.Forbidden
                                    && sortedElement.PriorAccessRight.AccessType != ElementAccessType.Null
                                    orderby sortedElement.Properties.WindowCaption
                                    select sortedElement;

               foreach (MetaElement element in sortedElements)
                   yield return element;
           }
       }
   }
}
