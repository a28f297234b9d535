/*
 * Wraps one metadata row that describes a GUI or data element and exposes its columns as
 * properties that are parsed on first read and then memoized. Instances come only from the static
 * Create overloads, which look up and fill MetaData.ElementsCache keyed by a MetaElementDescriptor
 * (element id plus clone flag), so one id normally maps to one shared object. Related collections
 * such as group keys, properties, access rights, filters, emails and possible keys are built on
 * first access. They are kept both in an instance field and in shared caches in MetaData or
 * AppData keyed by ElementId. Access rights are resolved by walking parent and referenced elements
 * recursively and are then narrowed by RestrictAccessRight. A WinForms control can be bound
 * through GuiElement and is released when it is disposed, and equality and hashing go through
 * Descriptor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using nsAppObjects;
using nsInterfaces;
using Npgsql;

using nsCommon;
using nsCommon.MDI.Threads;
using nsCommon.WinMsg;

using nsDB;

using nsComponents;

using nsEnums;

namespace nsMetaObjects
{
    /// <summary>
    /// Two MetaElement objects are equal when their descriptors compare equal. That means an
    /// ordinary element and its clone with the same ElementId are different, while two separately
    /// created instances with the same id and clone flag are treated as the same element.
    /// </summary>
    public class MetaElement : IMetaElement, IEquatable<MetaElement>
    {
        /// <summary>
        /// Every lazily read property gets its values from this row. It stays null only on an
        /// instance returned by the parameterless Create, and until it is set the Data property
        /// throws.
        /// </summary>
        private DataRow _data = null;

        /// <summary>
        /// Filled by Type from ElementType through ObjectType.Decode. It is not cleared except in
        /// Dispose.
        /// </summary>
        private ObjectType _type = null;
        /// <summary>
        /// Here an empty string, not null, means "not read yet". A missing elementtype column
        /// therefore makes ElementType throw on every call, because nothing is ever cached.
        /// </summary>
        private string _elementType = string.Empty;

        /// <summary>
        /// Null until ElementId parses the row's elementid. Once set, HasElementId and ElementId
        /// answer without touching Data.
        /// </summary>
        private int? _elementId = null;

        private string _elementName = null;
        private string _elementDescription = null;

        private DisplayDataMode? _displayData = null;
        private bool? _displayAllData = null;

        private string _table = null;
        private string _tabPkColumn = null;

        /// <summary>
        /// Like the other bool? fields below, null means "not evaluated yet". The first evaluation
        /// is stored and reused for the life of the instance.
        /// </summary>
        private bool? _hasElementId = null;

        // Kontroly, ci element ma, alebo nema
        // nastaveny URCITY typ rodicovskeho elementu
        private bool? _hasParentElementFk = null;

        /// <summary>
        /// Null until ParentElementFk reads parentelementfk. A missing value is never cached, so
        /// each read throws again.
        /// </summary>
        private int? _parentElementFk = null;

        private string _refTabDale = null;

        private int? _refElementFk = null;

        private string _tabColumn = null;

        private string _dataChangedColumn = null;

        private int? _masterKeyFk = null;

        private string _refTabDalePkColumn = null;

        private string _dataValidFromColumn = null;

        private string _dataValidToColumn = null;

        /// <summary>
        /// This and the four fields after it hold composite names built as prefix + "_" + column.
        /// They are computed once by the matching property.
        /// </summary>
        private string _dataChangedColumnWithDataTablePrefix = null;

        private string _dataValidFromColumnWithDataTablePrefix = null;

        private string _dataValidFromColumnWithDaleTablePrefix = null;

        private string _dataValidToColumnWithDataTablePrefix = null;

        private string _dataValidToColumnWithDaleTablePrefix = null;

        private string _dataCreatedByFkColumn = null;

        private string _dataChangedByFkColumn = null;

        private string _signature = null;

        // Zistenie, ci element je okno bez ohladu na jeho mod
        private bool? _isWindow = null;

        // Zistenie, ci element je root okno bez ohladu na jeho mod
        private bool? _isRootWindow = null;

        // Zistenie, ci element ma viac ako nula definovanych rodicov
        private bool? _hasParentElements = null;

        // Zistenie, ci element ma viac ako jedneho definovaneho rodica
        private bool? _hasMultipleParentElements = null;

        // Zistenie, ci element ma vyplneny alias pre vystupne premenne
        private bool? _hasAlias = null;
        /// <summary>
        /// Computed once by GuiElementHasAlias from whichever source is attached at that moment.
        /// ReleaseGuiElement and the GuiElement setters do not reset it.
        /// </summary>
        private bool? _guiElementHasAlias = null;

        /// <summary>
        /// Caches only the raw column check. HasDataDefault looks at DataDefaultEvaluated before it
        /// reads this field.
        /// </summary>
        private bool? _hasDataDefault = null;

        // Zistenie, ci element ma vyplnenu vlastnost druhu data source definitions
        private bool? _hasDataProperty = null;

        // Zistenie, ci element ma vyplneny TabColumn
        private bool? _hasTabColumn = null;

        // Zistenie, ci element ma vyplnenu dvojicu premennych RefElementFk a TabColumn
        private bool? _hasRefElementFk = null;

        private bool? _hasTable = null;

        private bool? _hasMasterKeyFk = null;

        private bool? _hasRefTabDale = null;

        // Zistenie, ci element ma data priamo integrovane vo vlastnom systemovom nastaveni
        private bool? _hasData = null;

        // Zistenie, ci element pouziva data popri vlastnom systemovom nastaveni
        // z nejakeho elementu v predkoch
        private bool? _isReferencingData = null;

        // Znacka elementu klonovaneho z jedno alebo viacpolozkoveho zoznamu z predkov aktualneho elementu
        private bool _isClone = false;

        // Zistenie, ci element je pokazeny (NULL = neznamy stav, true = element je pokazeny, false = element nie je pokazeny)
        private bool? _isBroken = null;

        // Znacka toho, ci metadata elementu obsahuju aj defaultnu inicializacnu hodnotu (ak nie, bude trebatano sa dozvediet z GUI-elementu)
        private bool _hasDataInitValue = false;
        // Defaultna inicializacna hodnota elementu
        private object _dataInitValue = null;

        /// <summary>
        /// Filled by Alias with either the GUI alias or the data default, whichever that property
        /// picks first.
        /// </summary>
        private string _alias = null;

        private string _guiElementAlias = null;

        private string _dataDefault = null;

        private string _dataProperty = null;

        /// <summary>
        /// Written freely through GeneratedSql. It is only handed back for elements that reference
        /// data or are windows.
        /// </summary>
        private string _generatedSql = string.Empty;

        private string _generatedSqlForValue = string.Empty;

        private string _generatedSqlForUpdate = string.Empty;

        private string _generatedSqlForInsert = string.Empty;

        /// <summary>
        /// Exposed through GeneratedSqlColumns only when the element references data.
        /// </summary>
        private SqlColumns _generatedSqlColumns = null;

        /// <summary>
        /// The bound control. The GuiElement setter subscribes to its Disposed event, so the field
        /// is cleared when the control goes away.
        /// </summary>
        private Control _guiElement = null;

        /// <summary>
        /// A non-Control GUI object. It is read as an IMetaComponent for aliases and as an ITagable
        /// when released.
        /// </summary>
        private object _guiElementSpecial = null;

        /// <summary>
        /// Null until ZIndex reads zindex. A missing value is cached as 0.
        /// </summary>
        private int? _zIndex = null;

        /// <summary>
        /// ReleaseGuiElement unregisters every handler on this interceptor before dropping it.
        /// </summary>
        private MessageInterceptor _guiElementMessageInterceptor = null;

        /// <summary>
        /// Free slot for callers, exposed as TempTag. No logic in this class reads it.
        /// </summary>
        private object _tempTag = null;

        // Metóda, ktorá vytvorí objekt, ale NEINICIALIZUJE ho, tým, že vynuluje dátovú premennú
        private static MetaElement Create()
        {
            // Returns an instance whose _data is still null. Any property that goes through Data
            // throws until the caller assigns the row, as the private Create(DataRow, out ...)
            // does right after this call.
            return new MetaElement();
        }

        /// <summary>
        /// Looks up the non-clone descriptor for elementId in MetaData.ElementsCache. On a miss it
        /// loads the row with MetaData.GetElement and builds the element. Every exception is
        /// rethrown with a prefix and the inner message appended, so nested failures show as
        /// stacked messages.
        /// </summary>
        public static MetaElement Create(int elementId, bool useCache = true)
        {
            try
            {
                MetaElementDescriptor metaElementDescriptor = new MetaElementDescriptor(elementId, false);

                // Pokiaľ požiadaný MetaElement už existuje, vrátime ho
                if (useCache && MetaData.ElementsCache.ContainsKey(metaElementDescriptor))
                    return MetaData.ElementsCache[metaElementDescriptor];

                // useCache is passed as false so the inner overload neither reads elementid from
                // the row nor writes the cache. This method stores the result under its own
                // descriptor just below.
                MetaElement metaElement = MetaElement.Create(MetaData.GetElement(elementId), false);

                if (useCache)
                    MetaData.ElementsCache[metaElementDescriptor] = metaElement;

                return metaElement;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii triedy MetaElement\n\n" + ex.Message);
            }
        }

        // Metoda, ktora vytvorí nový MetaElement na základe dodaného súboru dát (DataRow).
        // Súbor dát je nutné získať použitím metódy MetaData.GetElement(elementId).
        // Zaujímavosť: Riadky súborov dát sú v prostredí dátových tabuliek .NET referenčné typy, ktoré sa nekopírujú do
        // nových premenných ale len odkazujú na rovnaký riadok dát v tabuľke. Aj preto je vhodné
        // zabezpečiť zotrvanie riadkov dát v jednom exemplári, dosiahnuteľné napr. ukladaním do cache
        public static MetaElement Create(DataRow data, bool useCache = true)
        {
            bool newElementCreated;
            // The out flag is discarded here. Callers of this overload cannot tell a cache hit
            // from a new instance.
            return Create(data, out newElementCreated, useCache);
        }

        // Metoda na vytvorenie klonu elementu z rovnomennej metódy Create()
        public static MetaElement CreateClone(DataRow data, bool useCache = true)
        {
            // makeClone true gives the descriptor a clone flag. Clones are therefore cached apart
            // from the ordinary element with the same id, so there is at most one cached clone per
            // id.
            bool newElementCreated;

            MetaElement metaElement = Create(data, out newElementCreated, useCache, true);

            // Only a newly built instance is marked. In this file makeClone is true only on this
            // path, so a clone returned from the cache was already marked when it was first built.
            if (newElementCreated)
                metaElement._isClone = true;

            return metaElement;
        }

        // Metoda, ktora vytvorí nový MetaElement na základe dodaného súboru dát (DataRow).
        // Súbor dát je nutné získať použitím metódy MetaData.GetElement(elementId).
        // Zaujímavosť: Riadky súborov dát sú v prostredí dátových tabuliek .NET referenčné typy, ktoré sa nekopírujú do
        // nových premenných ale len odkazujú na rovnaký riadok dát v tabuľke. Aj preto je vhodné
        // zabezpečiť zotrvanie riadkov dát v jednom exemplári, dosiahnuteľné napr. ukladaním do cache
        public static MetaElement Create(DataRow data, MetaProperties properties, bool useCache = true)
        {
            bool newElementCreated;

            // The properties argument is applied only when the element is new. A cached element
            // keeps whatever Properties it already had.
            MetaElement metaElement = Create(data, out newElementCreated, useCache);

            if (newElementCreated)
                metaElement._properties = properties;

            return metaElement;
        }

        /// <summary>
        /// This is the shared worker behind the public DataRow overloads. With useCache true the
        /// row must carry an elementid, which becomes the cache key together with makeClone. With
        /// useCache false no id is needed, the descriptor stays null and a fresh instance is
        /// returned every time.
        /// </summary>
        private static MetaElement Create(DataRow data, out bool newElementCreated, bool useCache = true, bool makeClone = false)
        {
            try
            {
                #region Kontrola vstupných dát a obsluhuvanie použitia cache
                // A null row is rejected before the cache is touched, so a failed call never
                // leaves a cache entry behind.
                if (data == null)
                    throw new Exception("Vstupné dáta nemajú nastavenú žiadnu hodnotu");

                int elementId;

                MetaElementDescriptor metaElementDescriptor = null;

                if (useCache)
                {
                    // A DBNull or empty elementid fails here, before any lookup. A non-numeric
                    // value fails inside Convert.ToInt32. Both are wrapped by the catch below.
                    if (data["elementid"] != DBNull.Value && !string.IsNullOrEmpty(data["elementid"].ToString()))
                        elementId = Convert.ToInt32(data["elementid"]);
                    else
                        throw new Exception("Nezadané ID elementu");

                    metaElementDescriptor = new MetaElementDescriptor(elementId, makeClone);
                }

                // Assigned before the cache check because out parameters must be set on every
                // return path. A cache hit therefore reports false.
                newElementCreated = false;

                if (useCache && MetaData.ElementsCache.ContainsKey(metaElementDescriptor))
                    return MetaData.ElementsCache[metaElementDescriptor];

                // Pokiaľ neexistoval požadovaný MetaElement, tak ho tu pre vnútornú potrebu
                // v cache knižnice vytvoríme
                MetaElement metaElement = Create();
                metaElement._data = data;
                #endregion

                #region Inicializovania premenných informujúcich o tom, že tento element zatiaľ nebol použitý
                newElementCreated = true;

                // Stored only after _data is set. Later Create calls with the same id and clone
                // flag then return this exact instance instead of reading the row again.
                if (useCache)
                    MetaData.ElementsCache[metaElementDescriptor] = metaElement;
                #endregion

                return metaElement;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii triedy MetaElement\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// The constructor is private, so callers must go through Create and its cache.
        /// </summary>
        private MetaElement()
        {
            WM_NCLBUTTONDOWN_Activated = false;
        }

        // Metóda ktorá extrahuje dátový riadok z tohto objektu a nakopíruje ho do dátového riadka špecifikovaného v
        // destRow
        public void CopyDataTo(DataRow destRow)
        {
            try
            {
                // Values are copied column by column by name, so destRow only needs columns with
                // matching names. Any missing column makes the indexer throw, and that error is
                // wrapped below. The iselementbroken column is skipped, with the name compared in
                // lower case.
                foreach (DataColumn dataColumn in this.Data.Table.Columns)
                    if (dataColumn.ColumnName.ToLower() != "iselementbroken")
                        destRow[dataColumn.ColumnName] = this.Data[dataColumn.ColumnName];
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri kopírovaní dát elementu do cieľového dátového záznamu\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Guard used by every lazily read property. It turns a never-initialized instance into an
        /// immediate exception instead of a null dereference.
        /// </summary>
        private DataRow Data
        {
            get
            {
                if (_data == null)
                    throw new Exception("MetaElement nie je zadefinovaný");

                return _data;
            }
        }

        public DataRow DataCopy
        {
            get
            {
                try
                {
                    // NewRow yields a detached row with the same schema. It is not added to the
                    // table, and its iselementbroken value stays at the column default because
                    // CopyDataTo skips that column.
                    DataRow dataCopy = Data.Table.NewRow();
                    CopyDataTo(dataCopy);

                    return dataCopy;
                }
                catch (Exception ex)
                {
                    // Here and in the other catch blocks, the id is put into the message only when
                    // HasElementId is true. Reading ElementId for a row without an id would raise
                    // a second exception inside the handler.
                    throw new Exception("Chyba pri získavaní kópie dát špecifikujúcich element (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }
        #region /* DorvarixAssumeMaintained */ MetaElement GroupKeys
        private MetaGroupKeys _groupKeys;

        /// <summary>
        /// Resolution order is instance field, then MetaData.ElementGroupKeysCache by ElementId,
        /// then a new MetaGroupKeys built from this element. Because the key is ElementId and not
        /// Descriptor, a clone and its original share one group-key object.
        /// </summary>
        public MetaGroupKeys GroupKeys
        {
            get
            {
                try
                {
                    if (_groupKeys == null)
                    {
                        if (MetaData.ElementGroupKeysCache.ContainsKey(ElementId))
                            _groupKeys = MetaData.ElementGroupKeysCache[ElementId];
                        else
                        {
                            _groupKeys = new MetaGroupKeys(this);

                            MetaData.ElementGroupKeysCache[ElementId] = _groupKeys;
                        }
                    }

                    return _groupKeys;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní kombinácií skupín a kľúčov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }
        #endregion
        #region /* DorvarixAssumeMaintained */ MetaElement Properties
        private MetaProperties _properties;

        /// <summary>
        /// Same lookup order as GroupKeys, but using MetaData.PropertiesCache. It is skipped
        /// entirely when the three-argument Create already injected a value.
        /// </summary>
        public MetaProperties Properties
        {
            get
            {
                try
                {
                    if (_properties == null)
                    {
                        if (MetaData.PropertiesCache.ContainsKey(ElementId))
                            _properties = MetaData.PropertiesCache[ElementId];
                        else
                        {
                            _properties = new MetaProperties(this);

                            MetaData.PropertiesCache[ElementId] = _properties;
                        }
                    }

                    return _properties;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní vlastností elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }
        #endregion
        #region /* DorvarixAssumeMaintained */ MetaElement AllProperties
        private MetaProperties _allProperties = null;

        /// <summary>
        /// Built from the rows returned by MetaData.GetAllProperties and cached under ElementId in
        /// its own cache. It is separate from Properties, so the two can differ for the same
        /// element.
        /// </summary>
        public MetaProperties AllProperties
        {
            get
            {
                try
                {
                    if (_allProperties == null)
                    {
                        if (MetaData.AllPropertiesCache.ContainsKey(ElementId))
                            _allProperties = MetaData.AllPropertiesCache[ElementId];
                        else
                        {
                            _allProperties = new MetaProperties(MetaData.GetAllProperties(this));

                            MetaData.AllPropertiesCache[ElementId] = _allProperties;
                        }
                    }

                    return _allProperties;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní vlastností elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ") vrátane metavlastností\n\n" + ex.Message);
                }
            }
        }
        #endregion

        private MetaProperties _metaProperties = null;

        /// <summary>
        /// Same pattern as AllProperties, but the rows come from MetaData.GetMetaProperties and go
        /// to MetaData.MetaPropertiesCache.
        /// </summary>
        public MetaProperties MetaProperties
        {
            get
            {
                try
                {
                    if (_metaProperties == null)
                    {
                        if (MetaData.MetaPropertiesCache.ContainsKey(ElementId))
                            _metaProperties = MetaData.MetaPropertiesCache[ElementId];
                        else
                        {
                            _metaProperties = new MetaProperties(MetaData.GetMetaProperties(this));

                            MetaData.MetaPropertiesCache[ElementId] = _metaProperties;
                        }
                    }

                    return _metaProperties;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní vlastností elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ") vrátane metavlastností\n\n" + ex.Message);
                }
            }
        }

        private AppAccessRights _accessRights = null;

        /// <summary>
        /// The rule list that PriorAccessRightInternal walks. It is built once per ElementId and
        /// shared through AppData.AccessRightsCache.
        /// </summary>
        public AppAccessRights AccessRights
        {
            get
            {
                try
                {
                    if (_accessRights == null)
                    {
                        if (AppData.AccessRightsCache.ContainsKey(ElementId))
                            _accessRights = AppData.AccessRightsCache[ElementId];
                        else
                        {
                            _accessRights = new AppAccessRights(this);

                            AppData.AccessRightsCache[ElementId] = _accessRights;
                        }
                    }

                    return _accessRights;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní prístupových práv na element (" + (HasElementId ? ElementId.ToString() : "N/A") + ") pre aktuálneho používateľa\n\n" + ex.Message);
                }
            }
        }

        private AppAccessRight _priorAccessRight = null;

        /// <summary>
        /// The right stored in AppData.PriorAccessRightsCache has already passed through
        /// RestrictAccessRight. The first instance evaluated for an id therefore fixes the
        /// restricted result for every later instance with that id, including clones.
        /// </summary>
        public AppAccessRight PriorAccessRight
        {
            get
            {
                if (_priorAccessRight == null)
                {
                    if (AppData.PriorAccessRightsCache.ContainsKey(ElementId))
                        _priorAccessRight = AppData.PriorAccessRightsCache[ElementId];
                    else
                    {
                        _priorAccessRight = PriorAccessRightInternal;

                        AppData.PriorAccessRightsCache[ElementId] = _priorAccessRight;
                    }
                }

                return _priorAccessRight;
            }
        }

        // Restrikcia package prístupových práv na daný element definovaný na základe
        // dátových charakteristík aplikačného formulára, v ktorom element používame
        // (napr. zapisovací element nesmie byť potomkom filtrovacieho elementu formulára
        // z pohľadu restrikcie prístupových práv)
        private AppAccessRight _restrictedPriorAccessRight = null;

        /// <summary>
        /// Never computed here. Some other code must assign it before reading, or the getter
        /// throws.
        /// </summary>
        public AppAccessRight RestrictedPriorAccessRight
        {
            get
            {
                if (_restrictedPriorAccessRight == null)
                    throw new Exception("Premenná RestrictedPriorAccessRight nebola inicializovaná.");

                return _restrictedPriorAccessRight;
            }
            set
            {
                _restrictedPriorAccessRight = value;
            }
        }

        // Prioritné riešenia prístupového práva zavedené už v tejto fáze skúmania:
        // - IsCurrentUserAccessRight = apriori pravidlo: práva vypočítané pre aktuálneho používateľa sú zásadné
        // - AccessRightIsCurrentElementAccessRight = apriori pravidlo: práva aplikované na tento element sú pred právami aplikovanými na rodičov/referencované elementy
        // - IsSystemUserAccessRight = apriori pravidlo: práva aplikované na systémového používateľa sú najslabšie
        private AppAccessRight PriorAccessRightInternal
        {
            // Picks one right through ordered rules. First come the element's own rights for the
            // current user, then its own rights for the system user. Next come rights inherited
            // from the parent and from the referenced element, then current-user rights on the
            // system element. After that, a lone remaining own right is used, and finally
            // AppAccessRight.Default. Each chosen right goes through RestrictAccessRight before it
            // is returned.
            get
            {
                try
                {
                    if (_priorAccessRight != null)
                        return _priorAccessRight;

                    // Všetky pravidlá prístupových práv pre tento element (v závislosti od skupín používateľov, do ktorých patrí aktuálny používateľ)
                    // Aktuálne práva pre tento element
                    AppAccessRight accessRightOfParentElement = null;
                    AppAccessRight accessRightOfRefElement = null;

                    #region 1. Apriori pravidlo pre vyhodnocovanie prístupového práva na tento element bez ohladu na rodičov/referencie = najsilnejšie pravidlo pre vyhodnocovanie prístupového práva pre aktuálneho používateľa
                    // The first match in AccessRights enumeration order wins. If several rules
                    // qualify, their order in that collection decides.
                    foreach (AppAccessRight accessRight in AccessRights)
                        if (accessRight.IsCurrentUserAccessRight && accessRight.IsCurrentElementAccessRight)
                            return RestrictAccessRight(accessRight);
                    #endregion

                    #region 2. Apriori pravidlo pre vyhodnocovanie prístupového práva na tento element bez ohladu na rodičov/referencie = nasledovné najsilnejšie pravidlo pre vyhodnocovanie prístupového práva pre systémového používateľa
                    foreach (AppAccessRight accessRight in AccessRights)
                        if (accessRight.IsSystemUserAccessRight && accessRight.IsCurrentElementAccessRight)
                            return RestrictAccessRight(accessRight);
                    #endregion

                    #region Automatické k-férové spochybnenie práv dodaných v aktuálnom elemente v závislosti od vyhodnotených prístupových práv voči rodičovskému elemntu/referenčnému elementu
                    // Recursing into the parent's PriorAccessRight walks up the chain. Each
                    // ancestor's result is cached by id, so shared ancestors are evaluated once.
                    if (HasParentElementFk)
                        accessRightOfParentElement = ParentElement.PriorAccessRight;

                    // The referenced element contributes only when this element has no data of its
                    // own. An element with hasdata = "Y" ignores its reference here.
                    if (HasRefElement && !HasData)
                        accessRightOfRefElement = RefElement.PriorAccessRight;

                    // When both inherited rights exist, a current-user right beats a system-user
                    // right. Example: parent current-user and reference system-user gives the
                    // parent's right. If both are current-user, the one with the smaller numeric
                    // AccessType is taken, and a tie goes to the referenced element.
                    if (accessRightOfParentElement != null || accessRightOfRefElement != null)
                    {
                        if (accessRightOfParentElement == null)
                        {
                            if (accessRightOfRefElement.IsCurrentUserAccessRight)
                                return RestrictAccessRight(accessRightOfRefElement);
                        }
                        else if (accessRightOfRefElement == null)
                        {
                            if (accessRightOfParentElement.IsCurrentUserAccessRight)
                                return RestrictAccessRight(accessRightOfParentElement);
                        }
                        else
                        {
                            if (accessRightOfParentElement.IsCurrentUserAccessRight && accessRightOfRefElement.IsSystemUserAccessRight)
                                return RestrictAccessRight(accessRightOfParentElement);

                            if (accessRightOfParentElement.IsSystemUserAccessRight && accessRightOfRefElement.IsCurrentUserAccessRight)
                                return RestrictAccessRight(accessRightOfRefElement);

                            if (accessRightOfParentElement.IsCurrentUserAccessRight && accessRightOfRefElement.IsCurrentUserAccessRight)
                            {
                                if ((int)accessRightOfParentElement.AccessType < (int)accessRightOfRefElement.AccessType)
                                    return RestrictAccessRight(accessRightOfParentElement);
                                else
                                    return RestrictAccessRight(accessRightOfRefElement);
                            }
                        }
                    }
                    #endregion

                    #region Výpočet k-férového práva pre tento element na základe rodičovského elementu/referenčného elementu
                    // Reached when the block above found no decisive current-user right, for
                    // example when both inherited rights are system-user rights. Any inherited
                    // right is still preferred, using the same smaller-AccessType rule with ties
                    // going to the reference.
                    if (accessRightOfParentElement != null || accessRightOfRefElement != null)
                    {
                        if (accessRightOfParentElement == null)
                            return RestrictAccessRight(accessRightOfRefElement);
                        else if (accessRightOfRefElement == null)
                            return RestrictAccessRight(accessRightOfParentElement);
                        else
                        {
                            if ((int)accessRightOfParentElement.AccessType < (int)accessRightOfRefElement.AccessType)
                                return RestrictAccessRight(accessRightOfParentElement);
                            else
                                return RestrictAccessRight(accessRightOfRefElement);
                        }
                    }
                    #endregion

                    #region Vyhodnotenie prístupových práv aplikovaných na systémový element
                    // Considered only after inheritance, so it applies only when the element has
                    // neither a parent fk nor a usable reference.
                    foreach (AppAccessRight accessRight in AccessRights)
                        if (accessRight.IsCurrentUserAccessRight && accessRight.IsSystemElementAccessRight)
                            return RestrictAccessRight(accessRight);
                    #endregion

                    #region Rôzne kontroly a testovania diagnostického charakteru
                    // The block above returns whenever an inherited right exists. So the throw
                    // happens when two or more own rights remain that matched none of the earlier
                    // rules.
                    if (accessRightOfParentElement != null || accessRightOfRefElement != null || AccessRights.Count > 1)
                        throw new Exception("Ostalo viac možných práv, ako je v danej fáze výpočtu očakávané (ElementId = " + (HasElementId ? ElementId.ToString() : "N/A") + ")");

                    // Exactly one unmatched own right is accepted as is, whatever kind of user or
                    // element it targets.
                    if (AccessRights.Count == 1)
                        return RestrictAccessRight(AccessRights[0]);
                    #endregion

                    #region Pokiaľ nie je vhodné prístupové právo špecifikované, tak pre element nastavujeme default
                    // With no own rights and nothing inherited, the default right is used. It
                    // still goes through RestrictAccessRight.
                    return RestrictAccessRight(AppAccessRight.Default);
                    #endregion
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní prioritného prístupového práva (ElementId = " + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }

        // Metoda na sprísnenie prístupového práva na základe kontextu použitia
        private AppAccessRight RestrictAccessRight(AppAccessRight accessRight)
        {
            // When the element has a GUI alias, the right is narrowed with
            // RestrictedTo(ElementAccessType.Read). Otherwise the same object comes back
            // unchanged. Evaluating GuiElementHasAlias may load AllProperties when no control is
            // attached.
            try
            {
                if (this.GuiElementHasAlias)
                    return accessRight.RestrictedTo(ElementAccessType.Read);
                else
                    return accessRight;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri sprísňovaní prístupového práva (ElementId = " + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
            }
        }

        private AppFilters _filters = null;

        /// <summary>
        /// Filters are built once per ElementId and shared through AppData.FiltersCache. The cast
        /// to IMetaElement makes the call use the AppFilters constructor that takes the interface.
        /// </summary>
        public AppFilters Filters
        {
            get
            {
                try
                {
                    if (_filters == null)
                    {
                        if (AppData.FiltersCache.ContainsKey(ElementId))
                            _filters = AppData.FiltersCache[ElementId];
                        else
                        {
                            _filters = new AppFilters((IMetaElement)this);

                            AppData.FiltersCache[ElementId] = _filters;
                        }
                    }

                    return _filters;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní filtrov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ") pre aktuálneho používateľa\n\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Drops only this instance's reference. The next Filters read goes back to the shared
        /// cache.
        /// </summary>
        private void DisposeFilters()
        {
            _filters = null;
        }
        /// <summary>
        /// Removes the shared entry, so the next Filters read on any instance with this id builds a
        /// new AppFilters.
        /// </summary>
        private void DisposeFiltersCache()
        {
            if (AppData.FiltersCache.ContainsKey(ElementId))
                AppData.FiltersCache.Remove(ElementId);
        }

        /// <summary>
        /// Local state is touched only when AppData.SetUserFilter returns true. The instance
        /// reference is always dropped. A cached filter set with a UserFilter has its value updated
        /// in place, so other holders see it. A cached set without one is evicted so that it gets
        /// rebuilt.
        /// </summary>
        public void SetUserFilter(string newFilterValue)
        {
            try
            {
                if (AppData.SetUserFilter(this, newFilterValue))
                {
                    this.DisposeFilters();

                    if (AppData.FiltersCache.ContainsKey(ElementId))
                    {
                        if (AppData.FiltersCache[ElementId].UserFilter == null)
                            this.DisposeFiltersCache();
                        else
                            AppData.FiltersCache[ElementId].UserFilter.Value = newFilterValue;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri ukladaní hodnoty používateľského filtra elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ").\n\n" + ex.Message);
            }
        }

        private MetaMenuList _menuList;

        /// <summary>
        /// Built per instance with no shared cache. Two instances with the same id each build their
        /// own menu list.
        /// </summary>
        public MetaMenuList MenuList
        {
            get
            {
                try
                {
                    if (_menuList == null)
                        _menuList = new MetaMenuList(this);

                    return _menuList;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní položiek hlavného menu elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }

        private MetaEmails _emails;

        /// <summary>
        /// Same lookup order as GroupKeys, using MetaData.EmailsCache keyed by ElementId.
        /// </summary>
        public MetaEmails Emails
        {
            get
            {
                try
                {
                    if (_emails == null)
                    {
                        if (MetaData.EmailsCache.ContainsKey(ElementId))
                            _emails = MetaData.EmailsCache[ElementId];
                        else
                        {
                            _emails = new MetaEmails(this);

                            MetaData.EmailsCache[ElementId] = _emails;
                        }
                    }

                    return _emails;

                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní definícií automatických emailov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// A separate flag is needed because null is a valid captured value. Reading before
        /// CaptureDataInitValue throws, even if the cache already holds a value for this id.
        /// </summary>
        public object DataInitValue
        {
            get
            {
                try
                {
                    if (_hasDataInitValue)
                        return _dataInitValue;

                    throw new Exception("Inicializačná hodnota elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ") nebola zaznamenaná (volanie CaptureDataInitValue() nebolo vykonané)");
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní inicializačnej hodnoty elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Runs once per instance. The value is taken from MetaData.DataInitValuesCache if present,
        /// otherwise read from the bound control. It is then stored under ElementId, so the first
        /// value captured for an id is reused by every later instance, clones included.
        /// </summary>
        public void CaptureDataInitValue()
        {
            try
            {
                if (_hasDataInitValue)
                    return;

                if (MetaData.DataInitValuesCache.ContainsKey(ElementId))
                    _dataInitValue = MetaData.DataInitValuesCache[ElementId];
                else
                {

                    // A control is required only when the cache has no entry. After another
                    // instance captured the value, this element can succeed without a GuiElement.
                    if (GuiElement == null)
                        throw new Exception("Element nebol inicializovaný");

                    // The control property named by DataProperty is read through
                    // MDIx.MainGuiThreadSafeExecution, because WinForms controls may only be
                    // accessed from the thread that owns them.
                    MDIx.MainGuiThreadSafeExecution(delegate()
                    {
                        _dataInitValue = DynamicObject.GetPropertyValue(GuiElement, DataProperty);
                    });

                    MetaData.DataInitValuesCache[ElementId] = _dataInitValue;
                }

                _hasDataInitValue = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zaznamenávaní inicializačnej hodnoty GUI-elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
            }
        }
        public bool HasDataInitValue
        {
            get { return _hasDataInitValue; }
        }
        #region /* DorvarixAssumeMaintained */ MetaElement ChildElements
        private MetaElements _childElements;

        /// <summary>
        /// The false argument separates this list from RefElementsPL, which passes true to the same
        /// constructor. The result is memoized per instance.
        /// </summary>
        public MetaElements ChildElements
        {
            get
            {
                try
                {
                    if (_childElements == null)
                        _childElements = new MetaElements(this, false);

                    return _childElements;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní potomkov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }
        #region /* DorvarixAssumeMaintained */ MetaElement ChildElementsWithData
        /// <summary>
        /// Builds a new list on every read and is not memoized. It iterates the memoized
        /// ChildElements but removes from the fresh copy, so the collection being enumerated is
        /// never modified.
        /// </summary>
        public MetaElements ChildElementsWithData
        {
            get
            {
                try
                {
                    MetaElements childElements = this.ChildElements;

                    MetaElements result = new MetaElements(this, false);

                    foreach (MetaElement childElement in childElements)
                        if (!childElement.HasData)
                            result.Remove(childElement);

                    return result;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri ziskavani potomkov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + "), ktore obsahuju data\n\n" + ex.Message);
                }
            }
        }
        #endregion
        #region /* DorvarixAssumeMaintained */ MetaElement ChildElementsReferencing
        /// <summary>
        /// Same approach as ChildElementsWithData, but it keeps only the children whose
        /// isreferencingdata is "Y".
        /// </summary>
        public MetaElements ChildElementsReferencing
        {
            get
            {
                try
                {
                    MetaElements childElements = this.ChildElements;

                    MetaElements result = new MetaElements(this, false);

                    foreach (MetaElement childElement in childElements)
                        if (!childElement.IsReferencingData)
                            result.Remove(childElement);

                    return result;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri ziskavani potomkov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + "), ktore su referencujuce\n\n" + ex.Message);
                }
            }
        }
        #endregion
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement RefElementsPL
        private MetaElements _refElementsPL;

        /// <summary>
        /// Memoized per instance, using the true variant of the MetaElements constructor.
        /// </summary>
        public MetaElements RefElementsPL
        {
            get
            {
                try
                {
                    if (_refElementsPL == null)
                        _refElementsPL = new MetaElements(this, true);

                    return _refElementsPL;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní PL potomkov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }
        #endregion
        // Metoda, ktora vracia hodnotu kodu typu elementu
        public ObjectType Type
        {
            // Decoded once from ElementType. A missing element type surfaces here as the wrapped
            // exception.
            get
            {
                try
                {
                    if (_type == null)
                        _type = ObjectType.Decode(ElementType);

                    return _type;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní typu GUI elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }

        public string ElementType
        {
            get
            {
                if (!string.IsNullOrEmpty(_elementType))
                    return _elementType;

                if (Data["elementtype"] != DBNull.Value && !string.IsNullOrEmpty(Data["elementtype"].ToString()))
                    _elementType = Data["elementtype"].ToString();
                else
                    throw new Exception("Nezadaný typ GUI elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")");

                return _elementType;
            }
        }

        /// <summary>
        /// Required. A DBNull or empty elementname throws on each read, since nothing is cached for
        /// the missing case.
        /// </summary>
        public string ElementName
        {
            get
            {
                if (!string.IsNullOrEmpty(_elementName))
                    return _elementName;

                if (Data["elementname"] != DBNull.Value && !string.IsNullOrEmpty(Data["elementname"].ToString()))
                    _elementName = Data["elementname"].ToString();
                else
                    throw new Exception("Nezadaný názov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")");

                return _elementName;
            }
        }

        /// <summary>
        /// Optional. A missing description is cached as an empty string, and the null check lets
        /// that empty value short-circuit later reads.
        /// </summary>
        public string ElementDescription
        {
            get
            {
                if (_elementDescription != null)
                    return _elementDescription;

                if (Data["elementdescription"] != DBNull.Value && !string.IsNullOrEmpty(Data["elementdescription"].ToString()))
                    _elementDescription = Data["elementdescription"].ToString();
                else
                    _elementDescription = string.Empty;

                return _elementDescription;
            }
        }

        /// <summary>
        /// Enum.Parse accepts either a member name or its numeric text. An empty or DBNull column
        /// defaults to SelectedData, while unknown text throws and is wrapped with the ElementId.
        /// </summary>
        public DisplayDataMode DisplayData
        {
            get
            {
                try
                {
                    if (_displayData != null)
                        return _displayData.Value;

                    if (Data["displaydata"] != DBNull.Value && !string.IsNullOrEmpty(Data["displaydata"].ToString()))
                        _displayData = (DisplayDataMode)Enum.Parse(typeof(DisplayDataMode), Data["displaydata"].ToString());
                    else
                        _displayData = DisplayDataMode.SelectedData;

                    return _displayData.Value;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní hodnoty DisplayData (ElementId = " + this.ElementId + ")\n\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// True only for the AllData and IndependentAllData modes. Any other mode, including the
        /// SelectedData default, gives false.
        /// </summary>
        public bool DisplayAllData
        {
            get
            {
                if (_displayAllData != null)
                    return _displayAllData.Value;

                _displayAllData = DisplayData == DisplayDataMode.AllData || DisplayData == DisplayDataMode.IndependentAllData;
                return _displayAllData.Value;
            }
        }

        /// <summary>
        /// Throws when the column is empty. The text "[NO_DATA]" is returned as is, although
        /// HasTable treats it as no table, so callers should test HasTable first.
        /// </summary>
        public string Table
        {
            get
            {
                if (!string.IsNullOrEmpty(_table))
                    return _table;

                if (Data["table"] != DBNull.Value && !String.IsNullOrEmpty(Data["table"].ToString()))
                    _table = Data["table"].ToString();
                else
                    throw new Exception("Nezadaný názov dátovej tabuľky (ElementId = " + this.ElementId + ")");

                return _table;
            }
        }

        /// <summary>
        /// Required whenever the primary key column is read. There is no HasTabPkColumn
        /// counterpart, so a missing value shows up only as this exception.
        /// </summary>
        public string TabPkColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(_tabPkColumn))
                    return _tabPkColumn;

                if (Data["tabpkcolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["tabpkcolumn"].ToString()))
                    _tabPkColumn = Data["tabpkcolumn"].ToString();
                else
                    throw new Exception("Nezadaný primárny kľúč (ElementId = " + this.ElementId + ")");

                return _tabPkColumn;
            }
        }

        #region /* DorvarixAssumeMaintained */ MetaElement Signature
        /// <summary>
        /// Example: ElementId 42 gives "elementID_42". The clone flag is not part of it, so a clone
        /// and its original share one signature.
        /// </summary>
        public string Signature
        {
            get
            {
                if (!string.IsNullOrEmpty(_signature))
                    return _signature;

                _signature = "elementID_" + ElementId;

                return _signature;
            }
        }
        #endregion

        MetaElementDescriptor _descriptor = null;
        #region /* DorvarixAssumeMaintained */ MetaElement Descriptor
        /// <summary>
        /// Built once from ElementId and IsClone. It is the basis of Equals, GetHashCode and the
        /// RefData key, so it must be read only after CreateClone has set the clone flag.
        /// </summary>
        public MetaElementDescriptor Descriptor
        {
            get
            {
                if (_descriptor == null)
                    _descriptor = new MetaElementDescriptor(this.ElementId, this.IsClone);

                return _descriptor;
            }
        }
        #endregion
        /// <summary>
        /// Convert.ToInt32 throws on non-numeric text. A missing value throws here and is not
        /// cached.
        /// </summary>
        public int ElementId
        {
            get
            {
                if (_elementId != null)
                    return _elementId.Value;

                if (Data["elementid"] != DBNull.Value && !String.IsNullOrEmpty(Data["elementid"].ToString()))
                    _elementId = Convert.ToInt32(Data["elementid"]);
                else
                    throw new Exception("Nezadané ID elementu");

                return _elementId.Value;
            }
        }

        /// <summary>
        /// Never throws for a missing id. If ElementId was already parsed, the answer is true
        /// without touching the row.
        /// </summary>
        public bool HasElementId
        {
            get
            {
                if (_hasElementId != null)
                    return _hasElementId.Value;

                _hasElementId = (_elementId != null || (Data["elementid"] != DBNull.Value && !String.IsNullOrEmpty(Data["elementid"].ToString())));
                return _hasElementId.Value;
            }
        }
        #region /* DorvarixAssumeMaintained */ MetaElement ParentElements
        private MetaElement[] _parentElements = null;

        /// <summary>
        /// With a parentelementfk, the result is a one-item array holding ParentElement. Otherwise
        /// the parents come from MetaData.GetParentElements. An empty row list gives an empty
        /// array, which HasParentElements reports as false.
        /// </summary>
        public MetaElement[] ParentElements
        {
            get
            {
                try
                {
                    if (_parentElements == null)
                    {
                        if (HasUniqueParentElement)
                        {
                            _parentElements = new MetaElement[] { ParentElement };

                            return _parentElements;
                        }

                        // Each row goes through Create(DataRow) with the cache on, so parents are
                        // shared instances rather than private copies.
                        List<DataRow> pepa = MetaData.GetParentElements(this);

                        _parentElements = new MetaElement[pepa.Count];

                        for (int i = 0; i < _parentElements.Length; i++)
                            _parentElements[i] = MetaElement.Create(pepa[i]);
                    }

                    return _parentElements;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní rodičovských elementov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }
        #endregion

        private Dictionary<MetaGroupKey, MetaElement[]> _parentElementsWithGroupKey = null;

        /// <summary>
        /// Results are memoized per instance in a dictionary keyed by MetaGroupKey's own equality.
        /// Only group keys of type EGKType.Today are accepted. Any other type throws every time,
        /// since nothing is stored for it.
        /// </summary>
        public MetaElement[] ParentElementsWithGroupKey(MetaGroupKey groupKey)
        {
            try
            {
                if (_parentElementsWithGroupKey == null)
                    _parentElementsWithGroupKey = new Dictionary<MetaGroupKey, MetaElement[]>();

                if (!_parentElementsWithGroupKey.ContainsKey(groupKey))
                {
                    List<MetaElement> parentElements = new List<MetaElement>();

                    if (groupKey.Type != EGKType.Today)
                        throw new Exception("Hľadanie rodičovských elementov s kombináciou kľúčov odlišnou od štandardnej kombinácie kľúčov nie je povolené (ElementId = " + ElementId + ")");

                    MetaElement[] ps = ParentElements;

                    // A parent is kept when its own GroupKeys contain the requested key. Parents
                    // that are not Today-keyed in the same way drop out.
                    foreach (MetaElement p in ps)
                        if (p.GroupKeys.Contains(groupKey))
                            parentElements.Add(p);

                    _parentElementsWithGroupKey[groupKey] = parentElements.ToArray();
                }

                return _parentElementsWithGroupKey[groupKey];
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zisťovaní rodičovských elementov s danou kombináciou kľúčov (ElementId = " + ElementId + ")\n\n" + ex.Message);
            }
        }

        private MetaElement _parentElement = null;

        /// <summary>
        /// Resolved through Create(int), so the parent instance is the shared cached one. An
        /// element without parentelementfk throws here.
        /// </summary>
        public MetaElement ParentElement
        {
            get
            {
                try
                {
                    if (_parentElement == null)
                        _parentElement = MetaElement.Create(this.ParentElementFk);

                    return _parentElement;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní rodičovského elementu (ElementId = " + ElementId + ")\n\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Read and cached once. Callers that are unsure a parent exists should test
        /// HasParentElementFk, because the missing case throws.
        /// </summary>
        public int ParentElementFk
        {
            get
            {
                if (_parentElementFk != null)
                    return _parentElementFk.Value;

                if (Data["parentelementfk"] != DBNull.Value && !String.IsNullOrEmpty(Data["parentelementfk"].ToString()))
                    _parentElementFk = Convert.ToInt32(Data["parentelementfk"]);
                else
                    throw new Exception("Nezadané ID rodičovského elementu (ElementId = " + this.ElementId + ")");

                return _parentElementFk.Value;
            }
        }

        private MetaElement _refElement = null;

        /// <summary>
        /// Same as ParentElement but follows refelementfk. Use HasRefElement first to avoid the
        /// exception.
        /// </summary>
        public MetaElement RefElement
        {
            get
            {
                try
                {
                    if (_refElement == null)
                        _refElement = MetaElement.Create(this.RefElementFk);

                    return _refElement;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní referencovaného elementu (ElementId = " + ElementId + ")\n\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Read and cached once. The missing case throws and mentions the element's own id when one
        /// is present.
        /// </summary>
        public int RefElementFk
        {
            get
            {
                if (_refElementFk != null)
                    return _refElementFk.Value;

                if (Data["refelementfk"] != DBNull.Value && !String.IsNullOrEmpty(Data["refelementfk"].ToString()))
                    _refElementFk = Convert.ToInt32(Data["refelementfk"]);
                else
                    throw new Exception("Nezadané ID referencovaného elementu (pre element id = " + (HasElementId ? ElementId.ToString() : "N/A" ) + ")");

                return _refElementFk.Value;
            }
        }

        /// <summary>
        /// Required whenever the source column is read. HasTabColumn gives the non-throwing check.
        /// </summary>
        public string TabColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(_tabColumn))
                    return _tabColumn;

                if (Data["tabcolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["tabcolumn"].ToString()))
                    _tabColumn = Data["tabcolumn"].ToString();
                else
                    throw new Exception("Nezadaný zdrojový stĺpec dát");

                return _tabColumn;
            }
        }

        // Označuje primárny kľúč hlavného okna rovnajúci sa primárnemu kľúču master okna.
        public int MasterKeyFk
        {
            get
            {
                if (_masterKeyFk != null)
                    return _masterKeyFk.Value;

                // Non-window elements always throw, whatever the column holds. HasMasterKeyFk is
                // the non-throwing check and returns false for them.
                if (this.IsWindow)
                    if (Data["masterkeyfk"] != DBNull.Value && !String.IsNullOrEmpty(Data["masterkeyfk"].ToString()))
                        _masterKeyFk = Convert.ToInt32(Data["masterkeyfk"]);
                    else
                        throw new Exception("Nezadaný hlavný kľúč pre väzbu medzi oknami");
                else
                    throw new Exception("Hlavný kľúč pre väzbu medzi oknami (MasterKeyFk) nie je možné zisťovať pre element, ktorý nie je okno");

                return _masterKeyFk.Value;
            }
        }

        /// <summary>
        /// Read from reftabdale and used as the prefix of the two Dale-prefixed validity columns.
        /// HasRefTabDale is the non-throwing check.
        /// </summary>
        public string RefTabDale
        {
            get
            {
                if (!string.IsNullOrEmpty(_refTabDale))
                    return _refTabDale;

                if (Data["reftabdale"] != DBNull.Value && !String.IsNullOrEmpty(Data["reftabdale"].ToString()))
                    _refTabDale = Data["reftabdale"].ToString();
                else
                    throw new Exception("Nezadaná väzobná entita referencovaných dát (ElementId = " + this.ElementId + ")");

                return _refTabDale;
            }
        }

        /// <summary>
        /// Required when read. There is no matching Has check, so the missing case surfaces only as
        /// this exception.
        /// </summary>
        public string RefTabDalePkColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(_refTabDalePkColumn))
                    return _refTabDalePkColumn;

                if (Data["reftabdalepkcolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["reftabdalepkcolumn"].ToString()))
                    _refTabDalePkColumn = Data["reftabdalepkcolumn"].ToString();
                else
                    throw new Exception("Nezadaný primárny kľúč väzobnej entity");

                return _refTabDalePkColumn;
            }
        }

        /// <summary>
        /// Both validity columns throw when missing. That also makes every prefixed variant built
        /// from them throw.
        /// </summary>
        public string DataValidFromColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataValidFromColumn))
                    return _dataValidFromColumn;

                if (Data["datavalidfromcolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["datavalidfromcolumn"].ToString()))
                    _dataValidFromColumn = Data["datavalidfromcolumn"].ToString();
                else
                    throw new Exception("Nezadaný stĺpec platnosti dát");

                return _dataValidFromColumn;
            }
        }

        public string DataValidToColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataValidToColumn))
                    return _dataValidToColumn;

                if (Data["datavalidtocolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["datavalidtocolumn"].ToString()))
                    _dataValidToColumn = Data["datavalidtocolumn"].ToString();
                else
                    throw new Exception("Nezadaný stĺpec platnosti dát");

                return _dataValidToColumn;
            }
        }

        /// <summary>
        /// Required when read. DataChangedColumnWithDataTablePrefix depends on it.
        /// </summary>
        public string DataChangedColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataChangedColumn))
                    return _dataChangedColumn;

                if (Data["datachangedcolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["datachangedcolumn"].ToString()))
                    _dataChangedColumn = Data["datachangedcolumn"].ToString();
                else
                    throw new Exception("Nezadaný stĺpec poslednej zmeny dát");

                return _dataChangedColumn;
            }
        }

        /// <summary>
        /// Example: Table "orders" and DataChangedColumn "changed" give "orders_changed". Both
        /// parts must be present or the inner property throws.
        /// </summary>
        public string DataChangedColumnWithDataTablePrefix
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataChangedColumnWithDataTablePrefix))
                    return _dataChangedColumnWithDataTablePrefix;

                _dataChangedColumnWithDataTablePrefix = Table + "_" + DataChangedColumn;

                return _dataChangedColumnWithDataTablePrefix;
            }
        }

        public string DataValidFromColumnWithDataTablePrefix
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataValidFromColumnWithDataTablePrefix))
                    return _dataValidFromColumnWithDataTablePrefix;

                _dataValidFromColumnWithDataTablePrefix = Table + "_" + DataValidFromColumn;

                return _dataValidFromColumnWithDataTablePrefix;
            }
        }

        /// <summary>
        /// Uses RefTabDale instead of Table as the prefix. Example: RefTabDale "links" with
        /// validity column "valid_from" gives "links_valid_from".
        /// </summary>
        public string DataValidFromColumnWithDaleTablePrefix
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataValidFromColumnWithDaleTablePrefix))
                    return _dataValidFromColumnWithDaleTablePrefix;

                _dataValidFromColumnWithDaleTablePrefix = RefTabDale + "_" + DataValidFromColumn;

                return _dataValidFromColumnWithDaleTablePrefix;
            }
        }

        public string DataValidToColumnWithDataTablePrefix
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataValidToColumnWithDataTablePrefix))
                    return _dataValidToColumnWithDataTablePrefix;

                _dataValidToColumnWithDataTablePrefix = Table + "_" + DataValidToColumn;

                return _dataValidToColumnWithDataTablePrefix;
            }
        }

        public string DataValidToColumnWithDaleTablePrefix
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataValidToColumnWithDaleTablePrefix))
                    return _dataValidToColumnWithDaleTablePrefix;

                _dataValidToColumnWithDaleTablePrefix = RefTabDale + "_" + DataValidToColumn;

                return _dataValidToColumnWithDaleTablePrefix;
            }
        }

        /// <summary>
        /// This and DataChangedByFkColumn are required when read. Both follow the same read-once
        /// pattern.
        /// </summary>
        public string DataCreatedByFkColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataCreatedByFkColumn))
                    return _dataCreatedByFkColumn;

                if (Data["datacreatedbyfkcolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["datacreatedbyfkcolumn"].ToString()))
                    _dataCreatedByFkColumn = Data["datacreatedbyfkcolumn"].ToString();
                else
                    throw new Exception("Nezadaný stĺpec uchovávajúci používateľa, ktorý záznam vytvoril");

                return _dataCreatedByFkColumn;
            }
        }

        public string DataChangedByFkColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataChangedByFkColumn))
                    return _dataChangedByFkColumn;

                if (Data["datachangedbyfkcolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["datachangedbyfkcolumn"].ToString()))
                    _dataChangedByFkColumn = Data["datachangedbyfkcolumn"].ToString();
                else
                    throw new Exception("Nezadaný stĺpec uchovávajúci používateľa, ktorý záznam naposledy zmenil");

                return _dataChangedByFkColumn;
            }
        }

        /// <summary>
        /// A fixed name, the same for every element and not read from the row.
        /// </summary>
        public string IsRecordClosedColumn
        {
            get { return "ISRECORDCLOSED"; }
        }

        /// <summary>
        /// Also a fixed name that does not depend on the element's row.
        /// </summary>
        public string IsSystemRecordColumn
        {
            get { return "ISSYSTEMRECORD"; }
        }

        // ZIndex určuje poradie prvkov v kontajnereide
        public int ZIndex
        {
            // Optional. A missing zindex is cached as 0, so unordered elements sort together at 0.
            get
            {
                if (_zIndex != null)
                    return _zIndex.Value;

                if (Data["zindex"] != DBNull.Value && !String.IsNullOrEmpty(Data["zindex"].ToString()))
                    _zIndex = Convert.ToInt32(Data["zindex"]);
                else
                    _zIndex = 0;

                return _zIndex.Value;
            }
        }

        #region /* DorvarixAssumeMaintained */ MetaElement Alias
        /// <summary>
        /// The GUI alias takes precedence over the data default. Because HasAlias is the OR of
        /// those two checks, the inner "unknown alias" branch is reached only if they disagree.
        /// </summary>
        public string Alias
        {
            get
            {
                if (!string.IsNullOrEmpty(_alias))
                    return _alias;

                if (this.HasAlias)
                {
                    if (this.GuiElementHasAlias)
                        _alias = this.GuiElementAlias;
                    else if (this.HasDataDefault)
                        _alias = this.DataDefault;
                    else
                        throw new Exception("Neznámy typ aliasu");
                }
                else
                    throw new Exception("Nezadaný alias pre stĺpec");

                return _alias;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement GuiElementAlias
        /// <summary>
        /// Taken from GuiElement when it is an IMetaComponent, otherwise from GuiElementSpecial. If
        /// GuiElementHasAlias was true only because of the "Alias" property, with no component
        /// attached, nothing fills the field and this throws.
        /// </summary>
        public string GuiElementAlias
        {
            get
            {
                if (!string.IsNullOrEmpty(_guiElementAlias))
                    return _guiElementAlias;

                if (this.GuiElementHasAlias)
                {
                    if (GuiElement != null && GuiElement is IMetaComponent)
                        _guiElementAlias = ((IMetaComponent)GuiElement).Alias;
                    else if (GuiElementSpecial != null && GuiElementSpecial is IMetaComponent)
                        _guiElementAlias = ((IMetaComponent)GuiElementSpecial).Alias;

                    if (string.IsNullOrEmpty(_guiElementAlias))
                        throw new Exception("Nezadaný alias GUI elementu pre stĺpec");
                }
                else
                    throw new Exception("Nezadaný alias GUI elementu pre stĺpec");

                return _guiElementAlias;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement DataDefault
        /// <summary>
        /// Once ReplaceDataDefaultVariables has produced a non-empty value, that value is returned.
        /// Otherwise the raw column text from DataDefaultInternal is used.
        /// </summary>
        public string DataDefault
        {
            get
            {
                if (!string.IsNullOrEmpty(DataDefaultEvaluated))
                    return DataDefaultEvaluated;

                return DataDefaultInternal;
            }
        }

        private string DataDefaultInternal
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataDefault))
                    return _dataDefault;

                // Converted with ConvertValue.ToInvariantString, while HasDataDefault checks the
                // same column with ToString. A missing value throws.
                if (Data["datadefault"] != DBNull.Value && !String.IsNullOrEmpty(ConvertValue.ToInvariantString(Data["datadefault"])))
                    _dataDefault = ConvertValue.ToInvariantString(Data["datadefault"]);
                else
                    throw new Exception("Nezadané predvolené dáta pre element");

                return _dataDefault;
            }
        }

        /// <summary>
        /// Null until ReplaceDataDefaultVariables runs. It is then set even when the result equals
        /// the raw default.
        /// </summary>
        public string DataDefaultEvaluated
        {
            get; private set;
        }
        public void ReplaceDataDefaultVariables(int recordId, MetaElement windowElement)
        {
            try
            {
                if (!this.HasDataDefault)
                    return;

                string dataDefaultEvaluated = this.DataDefaultInternal.ReplaceMetaVariables();

                if (dataDefaultEvaluated.ToUpper().Contains(@"SELECT "))
                {
                    // The query is logged against the window and this element. That needs both
                    // GuiElements to be attached, and a ControlWithLabel is labelled by its label
                    // text, otherwise by the control Name.
                    int operationId = AppData.AppLog.StartOperation(windowElement.ElementId, windowElement.GuiElement.Text,
                        this.ElementId, this.GuiElement is ControlWithLabel ? ((ControlWithLabel)this.GuiElement).Label.Text : this.GuiElement.Name,
                        AppLogOperationType.LoadEssentialData, AppLogOperationInfo.GetData);

                    try
                    {
                        object data = DB.GetFirstValueFromSql(dataDefaultEvaluated, new NpgsqlParameter("@recordid".WithoutSqlParameterPrefix(), recordId));

                        if (data != null)
                            dataDefaultEvaluated = ConvertValue.ToInvariantString(data);
                        else
                        {
                            // When the query returns null, an element that both has data and
                            // references data gets "-1". Any other element throws.
                            if (this.HasData && this.IsReferencingData)
                                dataDefaultEvaluated = "-1";
                            else
                                throw new Exception("Nezadané predvolené dáta pre element");
                        }
                    }
                    finally
                    {
                        // The log operation is closed even when the query or the null check
                        // throws.
                        AppData.AppLog.EndOperation(operationId);
                    }
                }

                this.DataDefaultEvaluated = dataDefaultEvaluated;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vyhodnocovaní premenných vo vlastnosti DataDefault príslušného elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement DataProperty
        /// <summary>
        /// Names the property of the bound control that CaptureDataInitValue reads through
        /// DynamicObject.GetPropertyValue.
        /// </summary>
        public string DataProperty
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataProperty))
                    return _dataProperty;

                if (Data["dataproperty"] != DBNull.Value && !String.IsNullOrEmpty(Data["dataproperty"].ToString()))
                    _dataProperty = Data["dataproperty"].ToString();
                else
                    throw new Exception("Nezadaná vlastnosť zdroja dát pre element (" + (HasElementId ? ElementId.ToString() : "N/A") + ")");

                return _dataProperty;
            }
        }
        #endregion

        public object TempTag { get { return _tempTag; } set { _tempTag = value; } }

        /// <summary>
        /// Only the exact text "Y" counts. DBNull, "N" or lower-case "y" all give false, and the
        /// result is cached.
        /// </summary>
        public bool IsWindow
        {
            get
            {
                if (_isWindow != null)
                    return _isWindow.Value;

                _isWindow = Data["iswindow"] != DBNull.Value && Data["iswindow"].ToString() == "Y";

                return _isWindow.Value;
            }
        }
        public bool IsRootWindow
        {
            get
            {
                if (_isRootWindow != null)
                    return _isRootWindow.Value;

                _isRootWindow = (Data["isrootwindow"] != DBNull.Value && Data["isrootwindow"].ToString() == "Y");

                return _isRootWindow.Value;
            }
        }
        #region /* DorvarixAssumeMaintained */ MetaElement HasParentElements
        /// <summary>
        /// Evaluating this builds ParentElements, which can query MetaData when there is no direct
        /// parent fk.
        /// </summary>
        public bool HasParentElements
        {
            get
            {
                if (_hasParentElements != null)
                    return _hasParentElements.Value;

                _hasParentElements = (ParentElements.Length > 0);

                return _hasParentElements.Value;
            }
        }
        #endregion
        #region /* DorvarixAssumeMaintained */ MetaElement HasMultipleParentElements
        /// <summary>
        /// Counts as multiple whenever parents exist without a parentelementfk, even if
        /// GetParentElements returned a single row. Example: no fk and one parent row gives true.
        /// </summary>
        public bool HasMultipleParentElements
        {
            get
            {
                if (_hasMultipleParentElements != null)
                    return _hasMultipleParentElements.Value;

                _hasMultipleParentElements = (HasParentElements && !HasUniqueParentElement);

                return _hasMultipleParentElements.Value;
            }
        }
        #endregion
        #region /* DorvarixAssumeMaintained */ MetaElement HasUniqueParentElement
        /// <summary>
        /// Identical to HasParentElementFk. A direct fk is the only way an element has a unique
        /// parent here.
        /// </summary>
        public bool HasUniqueParentElement
        {
            get
            {
                return HasParentElementFk;
            }
        }
        #endregion
        #region /* DorvarixAssumeMaintained */ MetaElement HasParentElementFk
        public bool HasParentElementFk
        {
            get
            {
                if (_hasParentElementFk != null)
                    return _hasParentElementFk.Value;

                // Only the presence of the column value is checked. The parent element itself is
                // not loaded.
                _hasParentElementFk = (Data["parentelementfk"] != DBNull.Value && !String.IsNullOrEmpty(Data["parentelementfk"].ToString()));

                return _hasParentElementFk.Value;
            }
        }
        #endregion
        #region /* DorvarixAssumeMaintained */ MetaElement HasRefElement
        /// <summary>
        /// A plain pass-through to HasRefElementFk.
        /// </summary>
        public bool HasRefElement
        {
            get
            {
                return HasRefElementFk;
            }
        }
        #endregion
        #region /* DorvarixAssumeMaintained */ MetaElement HasRefElementFk
        public bool HasRefElementFk
        {
            get
            {
                if (_hasRefElementFk != null)
                    return _hasRefElementFk.Value;

                // Only presence is checked, as with the parent fk.
                _hasRefElementFk = (Data["refelementfk"] != DBNull.Value && !String.IsNullOrEmpty(Data["refelementfk"].ToString()));

                return _hasRefElementFk.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement HasTable
        /// <summary>
        /// Besides DBNull and empty text, the marker "[NO_DATA]" also counts as having no table.
        /// </summary>
        public bool HasTable
        {
            get
            {
                if (_hasTable != null)
                    return _hasTable.Value;

                _hasTable = (Data["table"] != DBNull.Value && !String.IsNullOrEmpty(Data["table"].ToString()) && Data["table"].ToString() != "[NO_DATA]");

                return _hasTable.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement HasMasterKeyFk
        /// <summary>
        /// Non-windows are cached as false without reading the column.
        /// </summary>
        public bool HasMasterKeyFk
        {
            get
            {
                if (_hasMasterKeyFk != null)
                    return _hasMasterKeyFk.Value;

                if (this.IsWindow)
                    _hasMasterKeyFk = (Data["masterkeyfk"] != DBNull.Value && !String.IsNullOrEmpty(Data["masterkeyfk"].ToString()));
                else
                    _hasMasterKeyFk = false;

                return _hasMasterKeyFk.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement HasRefTabDale
        public bool HasRefTabDale
        {
            get
            {
                if (_hasRefTabDale != null)
                    return _hasRefTabDale.Value;

                _hasRefTabDale = (Data["reftabdale"] != DBNull.Value && !String.IsNullOrEmpty(Data["reftabdale"].ToString()));

                return _hasRefTabDale.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement HasAlias
        public bool HasAlias
        {
            get
            {
                if (_hasAlias != null)
                    return _hasAlias.Value;

                _hasAlias = (this.HasDataDefault || this.GuiElementHasAlias);

                return _hasAlias.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement GuiElementHasAlias
        /// <summary>
        /// Sources are tried in order: GuiElement, then GuiElementSpecial, then
        /// AllProperties["Alias"]. The first attached source decides even if it has no alias, and
        /// the result is fixed from then on.
        /// </summary>
        public bool GuiElementHasAlias
        {
            get
            {
                if (_guiElementHasAlias != null)
                    return _guiElementHasAlias.Value;

                if (GuiElement != null)
                    _guiElementHasAlias = (GuiElement is IMetaComponent && !string.IsNullOrEmpty(((IMetaComponent)GuiElement).Alias));
                else if (GuiElementSpecial != null)
                    _guiElementHasAlias = (GuiElementSpecial is IMetaComponent && !string.IsNullOrEmpty(((IMetaComponent)GuiElementSpecial).Alias));
                else if (AllProperties["Alias"] != null)
                    _guiElementHasAlias = (!string.IsNullOrEmpty(AllProperties["Alias"].Value));
                else
                    _guiElementHasAlias = false;

                return _guiElementHasAlias.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement HasDataDefault
        /// <summary>
        /// The evaluated value is checked first and never cached, so a successful
        /// ReplaceDataDefaultVariables counts even where the raw column check had been cached as
        /// false.
        /// </summary>
        public bool HasDataDefault
        {
            get
            {
                if (!string.IsNullOrEmpty(DataDefaultEvaluated))
                    return true;

                if (_hasDataDefault != null)
                    return _hasDataDefault.Value;

                _hasDataDefault = (Data["datadefault"] != DBNull.Value && !String.IsNullOrEmpty(Data["datadefault"].ToString()));

                return _hasDataDefault.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement HasDataProperty
        public bool HasDataProperty
        {
            get
            {
                if (_hasDataProperty != null)
                    return _hasDataProperty.Value;

                // Only presence is checked. DataProperty throws in the missing case that this
                // returns false for.
                _hasDataProperty = (Data["dataproperty"] != DBNull.Value && !String.IsNullOrEmpty(Data["dataproperty"].ToString()));

                return _hasDataProperty.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement HasTabColumn
        public bool HasTabColumn
        {
            get
            {
                if (_hasTabColumn != null)
                    return _hasTabColumn.Value;

                _hasTabColumn = (Data["tabcolumn"] != DBNull.Value && !String.IsNullOrEmpty(Data["tabcolumn"].ToString()));

                return _hasTabColumn.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement HasData
        /// <summary>
        /// Only the exact text "Y" counts, and the result is cached for the life of the instance.
        /// </summary>
        public bool HasData
        {
            get
            {
                if (_hasData != null)
                    return _hasData.Value;

                _hasData = (Data["hasdata"] != DBNull.Value && Data["hasdata"].ToString() == "Y");

                return _hasData.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement IsReferencingData
        public bool IsReferencingData
        {
            get
            {
                if (_isReferencingData != null)
                    return _isReferencingData.Value;

                // Only the exact text "Y" counts. This flag gates the generated SQL getters below.
                _isReferencingData = (Data["isreferencingdata"] != DBNull.Value && Data["isreferencingdata"].ToString() == "Y");

                return _isReferencingData.Value;
            }
        }
        #endregion


        #region /* DorvarixAssumeMaintained */ MetaElement IsBroken
        public bool IsBroken
        {
            get
            {
                if (_isBroken != null)
                    return _isBroken.Value;

                // The column may be absent from the row's table. In that case the element is taken
                // as not broken.
                if (!Data.Table.Columns.Contains("iselementbroken"))
                    _isBroken = false;
                else
                    _isBroken = Data["iselementbroken"] != DBNull.Value && Data["iselementbroken"].ToString() == "Y";

                return _isBroken.Value;
            }
        }
        #endregion

        #region /* DorvarixAssumeMaintained */ MetaElement TableIsMetaElementTable
        /// <summary>
        /// HasTable is checked first so that Table cannot throw. The comparison upper-cases both
        /// sides, so any letter case of meta_element matches.
        /// </summary>
        public bool TableIsMetaElementTable
        {
            get
            {
                return HasTable && Table.ToUpper() == "META_ELEMENT".ToUpper();
            }
        }
        #endregion
        /// <summary>
        /// The setter always stores. The getter returns an empty string for elements that neither
        /// reference data nor are windows.
        /// </summary>
        public string GeneratedSql
        {
            get
            {
                if (this.IsReferencingData || this.IsWindow)
                    return _generatedSql;
                else
                    return string.Empty;
            }
            set
            {
                _generatedSql = value;
            }
        }

        /// <summary>
        /// This and the next two SQL properties return their stored text only for elements that
        /// reference data, and an empty string otherwise.
        /// </summary>
        public string GeneratedSqlForValue
        {
            get
            {
                if (this.IsReferencingData)
                    return _generatedSqlForValue;
                else
                    return string.Empty;
            }
            set
            {
                _generatedSqlForValue = value;
            }
        }

        public string GeneratedSqlForUpdate
        {
            get
            {
                if (this.IsReferencingData)
                    return _generatedSqlForUpdate;
                else
                    return string.Empty;
            }
            set
            {
                _generatedSqlForUpdate = value;
            }
        }

        public string GeneratedSqlForInsert
        {
            get
            {
                if (this.IsReferencingData)
                    return _generatedSqlForInsert;
                else
                    return string.Empty;
            }
            set
            {
                _generatedSqlForInsert = value;
            }
        }

        /// <summary>
        /// Returns null for elements that do not reference data, even after a value was assigned.
        /// </summary>
        public SqlColumns GeneratedSqlColumns
        {
            get
            {
                if (this.IsReferencingData)
                    return _generatedSqlColumns;
                else
                    return null;
            }
            set
            {
                _generatedSqlColumns = value;
            }
        }

        #region /* DorvarixAssumeMaintained */ MetaElement Clone
        /// <summary>
        /// Uses the cache with a clone descriptor. Every read of Clone on any instance with the
        /// same id returns the same clone object, not a new copy.
        /// </summary>
        public MetaElement Clone
        {
            get
            {
                try
                {
                    return CreateClone(Data);
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri klonovaní elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }
        #endregion

        private bool IsClone
        {
            get { return _isClone; }
        }

        private KeyListCollection _allPossibleKeys = null;

        /// <summary>
        /// Built once per ElementId and shared through MetaData.AllPossibleKeysCache. An empty
        /// result is cached too.
        /// </summary>
        public KeyListCollection AllPossibleKeys
        {
            get
            {
                try
                {
                    if (_allPossibleKeys == null)
                    {
                        if (MetaData.AllPossibleKeysCache.ContainsKey(ElementId))
                            _allPossibleKeys = MetaData.AllPossibleKeysCache[ElementId];
                        else
                        {
                            _allPossibleKeys = this.AllPossibleKeysInternal;

                            MetaData.AllPossibleKeysCache[ElementId] = _allPossibleKeys;
                        }
                    }

                    return _allPossibleKeys;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní filtrov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ") pre aktuálneho používateľa\n\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Produces one key list per path. A single-source Today key gives [SourceKey, DestKey]
        /// plus the unique-param key if there is one. A multi-source key extends each key list of
        /// an ancestor with DestKey, recursing through their cached AllPossibleKeys. Duplicates are
        /// then removed.
        /// </summary>
        private KeyListCollection AllPossibleKeysInternal
        {
            get
            {
                try
                {
                    KeyListCollection multipleKeyList = new KeyListCollection();

                    if (this.GroupKeys.Count == 0)
                        return multipleKeyList;

                    // Group keys of any type other than EGKType.Today contribute nothing.
                    foreach (MetaGroupKey groupKey in this.GroupKeys)
                        if (groupKey.Type == EGKType.Today)
                        {
                            if (groupKey.HasMultipleSourceKey)
                            {
                                // A window takes the key lists of the parent element of each
                                // Today-matching parent, one level further up. It adds the
                                // unique-param key before DestKey.
                                if (this.IsWindow)
                                {
                                    foreach (MetaElement parentElement in this.ParentElementsWithGroupKey(groupKey))
                                        foreach (KeyList parentKeyList in parentElement.ParentElement.AllPossibleKeys)
                                        {
                                            KeyList keyList = new KeyList();
                                            foreach (string key in parentKeyList)
                                                keyList.Add(key);

                                            if (this.GroupKeys.HasUniqueParam)
                                                keyList.Add(this.GroupKeys.UniqueParam.DestKey);

                                            keyList.Add(groupKey.DestKey);
                                            multipleKeyList.Add(keyList);
                                        }
                                }
                                else
                                    foreach (KeyList parentKeyList in this.ParentElement.AllPossibleKeys)
                                    {
                                        KeyList keyList = new KeyList();
                                        foreach (string key in parentKeyList)
                                            keyList.Add(key);

                                        keyList.Add(groupKey.DestKey);
                                        multipleKeyList.Add(keyList);
                                    }
                            }
                            else
                            {
                                KeyList keyList = new KeyList();

                                // Example: SourceKey "A", DestKey "B" and a unique param with
                                // DestKey "U" give ["A","B","U"]. The unique-param key comes after
                                // DestKey here but before it in the window path.
                                keyList.Add(groupKey.SourceKey);
                                keyList.Add(groupKey.DestKey);

                                if (this.GroupKeys.HasUniqueParam)
                                    keyList.Add(this.GroupKeys.UniqueParam.DestKey);

                                multipleKeyList.Add(keyList);
                            }
                        }

                    DeleteDuplicateKeys(multipleKeyList);

                    return multipleKeyList;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní zoznamu všetkých možných kľúčov elementu (" + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Removes later lists that hold the same keys as an earlier one, whatever their order.
        /// Example: [A,B,C] followed by [C,A,B] keeps only the first. The first occurrence always
        /// survives because each processed list is marked skip after its comparisons.
        /// </summary>
        private void DeleteDuplicateKeys(KeyListCollection multipleKeyList)
        {
            try
            {
                bool isDuplicate;

                // A status snapshot keeps the loops on fixed indexes while entries are removed
                // from the collection. Column 0 holds "undecided" or "skip", and column 1 holds
                // the list.
                object[,] processInfo = new object[multipleKeyList.Count, 2];

                int i = 0;
                foreach (KeyList keyList in multipleKeyList)
                {
                    processInfo[i, 0] = "undecided";
                    processInfo[i++, 1] = keyList;
                }

                for (i = 0; i < processInfo.GetLength(0); i++)
                    if (((string)processInfo[i, 0]) != "skip")
                    {
                        KeyList keyList1 = (KeyList)processInfo[i, 1];

                        for (int j = 0; j < processInfo.GetLength(0); j++)
                            if (i != j && ((string)processInfo[j, 0]) != "skip")
                            {
                                KeyList keyList2 = (KeyList)processInfo[j, 1];
                                if (keyList1.Count == keyList2.Count)
                                {
                                    // Obojstranná kontrola ekvivalencie polí
                                    isDuplicate = false;

                                    // The flag is raised as soon as a key of the first list is
                                    // missing from the second. Lists are compared only when their
                                    // counts match, and the second is removed only if the flag
                                    // stays down.
                                    foreach (string val1 in keyList1)
                                    {
                                        if (!keyList2.Contains(val1))
                                        {
                                            isDuplicate = true;
                                            break;
                                        }
                                    }

                                    if (!isDuplicate)
                                    {
                                        processInfo[j, 0] = "skip";
                                        multipleKeyList.Remove(keyList2);
                                    } 
                                }
                            }

                        processInfo[i, 0] = "skip";
                    }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri odstraňovaní duplicitných kľúčov (ElementId = " + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
            }
        }
#pragma warning restore 612, 618
        
        #region /* DorvarixAssumeMaintained */ MetaElement Dispose
        /// <summary>
        /// The attribute's error flag makes any call a compile error. The body clears almost every
        /// memoized field and detaches the GUI element.
        /// </summary>
        [Obsolete("MetaElement.Dispose() vymazáva veľkú časť cache a preto bolo jeho volanie zakázané", true)]
        private void Dispose()
        {
            try
            {
                // Reading Descriptor before the reset builds it while ElementId is still readable,
                // so hashing and equality keep working after the fields are cleared.
                this._descriptor = Descriptor;

                this.ReleaseGuiElement();

                this._data = null;
                this._elementId = null;
                this._elementType = null;

                this._groupKeys = null;
                this._properties = null;
                this._allProperties = null;
                this._metaProperties = null;
                this._accessRights = null;
                this._priorAccessRight = null;
                this._restrictedPriorAccessRight = null;
                this._filters = null;
                this._childElements = null;
                this._refElementsPL = null;
                this._parentElement = null;
                this._parentElementFk = null;
                this._refElement = null;
                this._menuList = null;
                this._emails = null;
                this._type = null;
                this._allPossibleKeys = null;

                this._generatedSql = string.Empty;
                this._generatedSqlForValue = string.Empty;
                this._generatedSqlForUpdate = string.Empty;
                this._generatedSqlForInsert = string.Empty;
                this._generatedSqlColumns = null;

                this._guiElement = null;
                this._guiElementSpecial = null;
                this._guiElementMessageInterceptor = null;

                this._elementName = null;
                this._elementDescription = null;
                this._displayData = null;
                this._displayAllData = null;
                this._table = null;
                this._tabPkColumn = null;
                this._signature = null;

                this._hasElementId = null;

                this._parentElements = null;
                this._parentElementsWithGroupKey = null;
                this._refElementFk = null;
                this._tabColumn = null;
                this._masterKeyFk = null;
                this._refTabDale = null;
                this._refTabDalePkColumn = null;
                this._dataValidFromColumn = null;
                this._dataValidToColumn = null;
                this._dataChangedColumn = null;
                this._dataChangedColumnWithDataTablePrefix = null;
                this._dataValidFromColumnWithDataTablePrefix = null;
                this._dataValidFromColumnWithDaleTablePrefix = null;
                this._dataValidToColumnWithDataTablePrefix = null;
                this._dataValidToColumnWithDaleTablePrefix = null;
                this._dataCreatedByFkColumn = null;
                this._dataChangedByFkColumn = null;
                this._alias = null;
                this._guiElementAlias = null;
                this._dataDefault = null;
                this._dataProperty = null;

                this._isWindow = null;
                this._isRootWindow = null;

                this._hasParentElements = null;
                this._hasMultipleParentElements = null;

                this._hasParentElementFk = null;
                this._hasRefElementFk = null;
                this._hasTable = null;
                this._hasMasterKeyFk = null;
                this._hasRefTabDale = null;

                this._hasAlias = null;
                this._guiElementHasAlias = null;
                this._hasDataDefault = null;
                this._hasDataProperty = null;
                this._hasTabColumn = null;

                this._hasData = null;

                this._isReferencingData = null;

                this._isClone = false;

                this._isBroken = null;

                this._hasDataInitValue = false;
                this._dataInitValue = null;

                this._zIndex = null;

                this._tempTag = null;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri uvoľňovaní využívaných prostriedkov MetaElementu (ElementId = " + (HasElementId ? ElementId.ToString() : "N/A") + ")\n\n" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// When the control is disposed, this element drops its references to it and its handlers.
        /// </summary>
        private void GuiElement_Disposed(object sender, EventArgs e)
        {
            this.ReleaseGuiElement();
        }

        /// <summary>
        /// Clears all three GUI bindings together: interceptor handlers, the control and the
        /// special object. A Tag is cleared only when it holds a MetaElement, and the Disposed
        /// handler is removed on the main GUI thread.
        /// </summary>
        private void ReleaseGuiElement()
        {
            #region Ak má MetaElement presmerovaný MessageInterceptor na GuiElement, tak to uvoľňujeme
            if (_guiElementMessageInterceptor != null)
            {
                _guiElementMessageInterceptor.UnregisterAllMessageReceivedEventHandlers();
                _guiElementMessageInterceptor = null;
            }
            #endregion

            #region Uvoľňovanie GUI-elementu
            if (_guiElement != null)
            {
                if (_guiElement.Tag != null && _guiElement.Tag is MetaElement)
                    _guiElement.Tag = null;

                MDIx.MainGuiThreadSafeExecution(delegate()
                {
                    // Removing with a new EventHandler instance works because delegate equality
                    // compares target and method.
                    _guiElement.Disposed -= new EventHandler(GuiElement_Disposed);
                });

                _guiElement = null;
            }
            #endregion

            #region Uvoľňovanie GUI-elementu vo forme ITagable objektu
            if (_guiElementSpecial != null)
            {
                if (_guiElementSpecial is ITagable && ((ITagable)_guiElementSpecial).Tag != null && ((ITagable)_guiElementSpecial).Tag is MetaElement)
                    ((ITagable)_guiElementSpecial).Tag = null;

                _guiElementSpecial = null;
            }
            #endregion
        }

        public Control GuiElement
        {
            get { return _guiElement; }
            // Assigning releases the previous control, the special object and the interceptor
            // before subscribing to the new control's Disposed event. The value must be non-null,
            // since the handler is attached to it.
            set
            {
                this.ReleaseGuiElement();

                _guiElement = value;

                MDIx.MainGuiThreadSafeExecution(delegate()
                {
                    _guiElement.Disposed += new EventHandler(GuiElement_Disposed);
                });
            }
        }
        public object GuiElementSpecial
        {
            get { return _guiElementSpecial; }
            set
            {
                // Also releases any bound control and interceptor, so GuiElement and
                // GuiElementSpecial are never both set by these setters. No dispose hook is
                // attached.
                this.ReleaseGuiElement();

                _guiElementSpecial = value;
            }
        }
        /// <summary>
        /// A plain holder. ReleaseGuiElement unregisters all of this interceptor's handlers when
        /// the GUI binding is cleared.
        /// </summary>
        public MessageInterceptor GuiElementMessageInterceptor
        {
            get { return _guiElementMessageInterceptor; }
            set { _guiElementMessageInterceptor = value; }
        }

        /// <summary>
        /// Created on first access in MetaData.RefData and keyed by Descriptor, unlike the caches
        /// keyed by ElementId. A clone therefore keeps reference data separate from its original.
        /// </summary>
        public ElementRefData RefData
        {
            get
            {
                if (!MetaData.RefData.ContainsKey(this.Descriptor))
                    MetaData.RefData[this.Descriptor] = new ElementRefData();

                return MetaData.RefData[this.Descriptor];
            }
        }

        public bool WM_NCLBUTTONDOWN_Activated { get; set; }
        public object TempData { get; set; }

        // Okno, z ktorého bolo toto okno otvorené
        public MetaElement OpenFromWindow { get; set; }

        // Názov typu okna = trieda formulára z typu elementu
        public string FormTypeName { get { return Type.ClassName; } }

        /// <summary>
        /// Consistent with Equals, since both go through Descriptor.
        /// </summary>
        public override int GetHashCode()
        {
            return Descriptor.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is MetaElement))
                return false;

            return this.Equals((MetaElement)obj);
        }

        /// <summary>
        /// Delegates to the == comparison of the two descriptors. A null argument gives false.
        /// </summary>
        public bool Equals(MetaElement metaElement)
        {
            if (metaElement == null)
                return false;

            return this.Descriptor == metaElement.Descriptor;
        }

        /// <summary>
        /// ReferenceEquals is used so the null checks do not recurse into this operator. Two nulls
        /// are equal and exactly one null is unequal, and otherwise Equals decides.
        /// </summary>
        public static bool operator ==(MetaElement a, MetaElement b)
        {
            if (object.ReferenceEquals(a, b))
                return true;
            else if (object.ReferenceEquals(a, null))
                return false;
            else if (object.ReferenceEquals(b, null))
                return false;

            return a.Equals(b);
        }

        /// <summary>
        /// Defined as the negation of == so the two operators can never disagree.
        /// </summary>
        public static bool operator !=(MetaElement a, MetaElement b)
        {
            return !(a == b);
        }
    }
}
