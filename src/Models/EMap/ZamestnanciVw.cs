/*
 * A wide data object for one record, mostly auto-properties, in which some non-nullable members
 * track whether they were assigned. Each such member has a private backing field and a public
 * _ShouldSerialize flag that its setter turns true. Code reading the object can then tell a set
 * value from one that only holds the type default. Nullable and reference members carry no flag,
 * since null already marks them as unset. Nothing in this class clears a flag, and as public
 * fields the flags can be changed from outside.
 */
namespace JalviLor.Models.EMap
{
    using System;

    public class ZamestnanciVw
    {
        /// <summary>
        /// Backing field for IdZamestnanec; it reads 0 until assigned.
        /// </summary>
        private int _IdZamestnanec;
        /// <summary>
        /// Starts false and becomes true on the first assignment, even of 0. A new object reads 0
        /// with the flag false; after IdZamestnanec = 0 it reads 0 with the flag true.
        /// </summary>
        public bool _ShouldSerializeIdZamestnanec;

        public int IdZamestnanec
        {
            get { return this._IdZamestnanec; }
            // Stores the value, then raises the flag without comparing old and new, so assigning
            // the same value again still marks it.
            set { this._IdZamestnanec = value; _ShouldSerializeIdZamestnanec = true; }
        }

        /// <summary>
        /// Nullable, so no flag is kept; null means not supplied.
        /// </summary>
        public Nullable<int> IdUser { set; get; }

        private bool _Aktivni;
        public bool _ShouldSerializeAktivni;
        /// <summary>
        /// The same pattern for a bool: false is the default, so only _ShouldSerializeAktivni
        /// separates an explicit false from no value.
        /// </summary>
        public bool Aktivni
        {
            get { return this._Aktivni; }
            set { this._Aktivni = value; _ShouldSerializeAktivni = true; }
        }

        public string CisloZamestnance { set; get; }

        public string ZaraditJako { set; get; }

        public string Titul { set; get; }

        public string Jmeno { set; get; }

        public string Prijmeni { set; get; }

        public string TitulZa { set; get; }

        /// <summary>
        /// Identity and tax texts are plain strings; null and empty are both possible, and nothing
        /// here validates them.
        /// </summary>
        public string RodneCislo { get; set; }

        public string ICO { get; set; }

        public string DIC { get; set; }

        private bool _PlatceDPH;
        public bool _ShouldSerializePlatceDPH;
        public bool PlatceDPH
        {
            get { return this._PlatceDPH; }
            set { this._PlatceDPH = value; _ShouldSerializePlatceDPH = true; }
        } 

        public string Ulice { get; set; }

        /// <summary>
        /// CP and CE are nullable ints while CO is a string, so CO can hold non-numeric text.
        /// </summary>
        public Nullable<int> CP { get; set; }

        public string CO { get; set; }

        public Nullable<int> CE { get; set; }

        public string ObecCast { get; set; }

        public string Obec { get; set; }

        public string PSC { get; set; }

        public string Okres { get; set; }

        public string Oblast { get; set; }

        public Nullable<int> IdKraj { get; set; }

        public string Stat { get; set; }

        public Nullable<int> KodAdresy { get; set; }

        public string Telefon { get; set; }

        public string TelefonPrace { get; set; }

        public string Mobil { get; set; }

        public string Mobil2 { get; set; }

        public string Email { get; set; }

        public string Email2 { get; set; }

        public string Poznamka { get; set; }

        public Nullable<System.DateTime> Narozen { get; set; }

        public string Pohlavi { get; set; }

        public string Funkce { get; set; }

        public string UcetBankaKod { get; set; }

        public string UcetCislo { get; set; }

        public string UcetVS { get; set; }

        public Nullable<System.DateTime> Vypoved { get; set; }

        /// <summary>
        /// The Trv-prefixed block repeats the address fields above with the same types and is
        /// stored independently of them.
        /// </summary>
        public string TrvUlice { get; set; }

        public Nullable<int> TrvCP { get; set; }

        public string TrvCO { get; set; }

        public Nullable<int> TrvCE { get; set; }

        public string TrvObecCast { get; set; }

        public string TrvObec { get; set; }

        public string TrvPSC { get; set; }

        public string TrvOkres { get; set; }

        public string TrvOblast { get; set; }

        public Nullable<int> TrvIdKraj { get; set; }

        public string TrvStat { get; set; }

        public Nullable<int> TrvKodAdresy { get; set; }

        public string Spolecnost { get; set; }

        public string Osloveni { get; set; }

        public string Znacka { get; set; }

        public string ProfilDS { get; set; }

        public Nullable<int> IdEmailBoxUcet { get; set; }

        public string IdAsterisk { get; set; }

        /// <summary>
        /// SysZadal and SysZadano are flagged, unlike SysUpravil and SysUpraveno below, which are
        /// nullable and need no flag.
        /// </summary>
        private int _SysZadal;
        public bool _ShouldSerializeSysZadal;
        public int SysZadal
        {
            get { return this._SysZadal; }
            set { this._SysZadal = value; _ShouldSerializeSysZadal = true; }
        }

        /// <summary>
        /// default(DateTime) is the unset value; the flag tells it apart from a real assignment of
        /// that same value.
        /// </summary>
        private System.DateTime _SysZadano;
        public bool _ShouldSerializeSysZadano;
        public System.DateTime SysZadano
        {
            get { return this._SysZadano; }
            set { this._SysZadano = value; _ShouldSerializeSysZadano = true; }
        }

        public Nullable<int> SysUpravil { get; set; }

        public Nullable<System.DateTime> SysUpraveno { get; set; }

        /// <summary>
        /// Guid is a value type and cannot be null, so it relies on the flag to show assignment.
        /// </summary>
        private System.Guid _SysRowId;
        public bool _ShouldSerializeSysRowId;
        public System.Guid SysRowId
        {
            get { return this._SysRowId; }
            set { this._SysRowId = value; _ShouldSerializeSysRowId = true; }
        }

        public Nullable<int> SysBatchId { get; set; }

        /// <summary>
        /// Byte arrays are stored by reference; the setter keeps the array it is given, not a copy.
        /// </summary>
        public byte[] SysRowVersion { get; set; }

        public Nullable<int> IdSecurable { get; set; }

        public string Type { get; set; }

        public Nullable<bool> Enabled { get; set; }

        public string Description { get; set; }

        public string EvxUser { get; set; }

        public byte[] Avatar { get; set; }

        public Nullable<int> IdMzdovaKategorie { get; set; }

        public string UserName { get; set; }

        public Nullable<bool> JeAsterisk { get; set; }

        public string EmailPodpis { get; set; }

        /// <summary>
        /// A nullable Guid, so unlike SysRowId it uses null for unset rather than a flag.
        /// </summary>
        public Nullable<System.Guid> ICalApiKey { get; set; }

        private bool _JeNahravatObrazovku;
        public bool _ShouldSerializeJeNahravatObrazovku;
        public bool JeNahravatObrazovku
        {
            get { return this._JeNahravatObrazovku; }
            set { this._JeNahravatObrazovku = value; _ShouldSerializeJeNahravatObrazovku = true; }
        }

        public Nullable<System.DateTime> UkonceniZkusebniDoby { get; set; }

        public Nullable<System.DateTime> DenNastupu { get; set; }

        /// <summary>
        /// An int with a flag, so an assigned 0 can be told apart from the default 0.
        /// </summary>
        private int _SazbaPraci;
        public bool _ShouldSerializeSazbaPraci;
        public int SazbaPraci
        {
            get { return this._SazbaPraci; }
            set { this._SazbaPraci = value; _ShouldSerializeSazbaPraci = true; }
        }

        /// <summary>
        /// These switches each follow the same field, flag and setter pattern; an unassigned one
        /// reads false with its flag false.
        /// </summary>
        private bool _JeGenerovatOznameniIR;
        public bool _ShouldSerializeJeGenerovatOznameniIR;
        public bool JeGenerovatOznameniIR
        {
            get { return this._JeGenerovatOznameniIR; }
            set { this._JeGenerovatOznameniIR = value; _ShouldSerializeJeGenerovatOznameniIR = true; }
        }

        private bool _JeSkupina;
        public bool _ShouldSerializeJeSkupina;
        public bool JeSkupina
        {
            get { return this._JeSkupina; }
            set { this._JeSkupina = value; _ShouldSerializeJeSkupina = true; }
        }

        private bool _JeGenerovatOznameniInfoSoud;
        public bool _ShouldSerializeJeGenerovatOznameniInfoSoud;
        public bool JeGenerovatOznameniInfoSoud
        {
            get { return this._JeGenerovatOznameniInfoSoud; }
            set { this._JeGenerovatOznameniInfoSoud = value; _ShouldSerializeJeGenerovatOznameniInfoSoud = true; }
        }

        private bool _JeGenerovatOznameniOR;
        public bool _ShouldSerializeJeGenerovatOznameniOR;
        public bool JeGenerovatOznameniOR
        {
            get { return this._JeGenerovatOznameniOR; }
            set { this._JeGenerovatOznameniOR = value; _ShouldSerializeJeGenerovatOznameniOR = true; }
        }

        public Nullable<System.DateTime> SysDatumCas { get; set; }

        private bool _JeOznameniNovyUkol;
        public bool _ShouldSerializeJeOznameniNovyUkol;
        public bool JeOznameniNovyUkol
        {
            get { return this._JeOznameniNovyUkol; }
            set { this._JeOznameniNovyUkol = value; _ShouldSerializeJeOznameniNovyUkol = true; }
        }

        private bool _JeOznameniSplnenySledovanyUkol;
        public bool _ShouldSerializeJeOznameniSplnenySledovanyUkol;
        public bool JeOznameniSplnenySledovanyUkol
        {
            get { return this._JeOznameniSplnenySledovanyUkol; }
            set { this._JeOznameniSplnenySledovanyUkol = value; _ShouldSerializeJeOznameniSplnenySledovanyUkol = true; }
        }

        private bool _JeOznameniEmailKVyrizeni;
        public bool _ShouldSerializeJeOznameniEmailKVyrizeni;
        public bool JeOznameniEmailKVyrizeni
        {
            get { return this._JeOznameniEmailKVyrizeni; }
            set { this._JeOznameniEmailKVyrizeni = value; _ShouldSerializeJeOznameniEmailKVyrizeni = true; }
        }

        private bool _JeOznameniDatovkaKVyrizeni;
        public bool _ShouldSerializeJeOznameniDatovkaKVyrizeni;
        public bool JeOznameniDatovkaKVyrizeni
        {
            get { return this._JeOznameniDatovkaKVyrizeni; }
            set { this._JeOznameniDatovkaKVyrizeni = value; _ShouldSerializeJeOznameniDatovkaKVyrizeni = true; }
        }

        /// <summary>
        /// Kept as free text; no allowed values are enforced here.
        /// </summary>
        public string TypFrekvenceOznameni { get; set; }

        private bool _JePotvrzen;
        public bool _ShouldSerializeJePotvrzen;
        public bool JePotvrzen
        {
            get { return this._JePotvrzen; }
            set { this._JePotvrzen = value; _ShouldSerializeJePotvrzen = true; }
        }

        public string Druh { get; set; }

        private bool _JeGenerovatOznameniKN;
        public bool _ShouldSerializeJeGenerovatOznameniKN;
        public bool JeGenerovatOznameniKN
        {
            get { return this._JeGenerovatOznameniKN; }
            set { this._JeGenerovatOznameniKN = value; _ShouldSerializeJeGenerovatOznameniKN = true; }
        }

        /// <summary>
        /// Text companions to SysZadal and SysUpravil; nothing in this class keeps them in step
        /// with the numeric values.
        /// </summary>
        public string SysZadalTxt { get; set; }

        public string SysUpravilTxt { get; set; }
    }
}
