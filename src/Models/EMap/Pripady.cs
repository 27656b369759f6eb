/*
 * Maps one case record to and from XML through XmlSerializer. The root element is Pripady,
 * IdPripad travels as an attribute of it, and each other mapped property becomes a child element
 * named by its ElementName. Reference and Nullable members use null for a missing value. Each
 * non-nullable value member pairs a private field with a public XmlIgnore flag that its setter
 * raises, so code holding an instance can tell an assigned value from the CLR default, whether the
 * value was set in code or by the deserializer finding its element. Apart from these setters the
 * class holds no logic, and one nested object of another mapped type hangs off its last property.
 */
namespace JalviLor.Models.EMap
{
using System;
using System.Xml.Serialization;

/// <summary>
/// This element name applies when a Pripady is the top-level object being serialized; when it is
/// nested inside another type, the containing property's own element name is used instead.
/// </summary>
[System.Xml.Serialization.XmlRootAttribute(ElementName = @"Pripady", IsNullable = false)]
public class Pripady
	{
		 
		/// <summary>
		/// The IdPripad attribute sits on the public property, as XmlSerializer maps only public
		/// fields and properties.
		/// </summary>
		private int _IdPripad;
		/// <summary>
		/// Starts false and turns true on the first IdPripad assignment, even when 0 is assigned,
		/// so a true flag with IdPripad 0 marks an explicit zero rather than an untouched default.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeIdPripad;
		
		/// <summary>
		/// Written on the Pripady element, for example IdPripad="42". On reading, the attribute's
		/// presence runs the setter, which raises the flag, while a missing attribute leaves the
		/// value at 0 and the flag false.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName = @"IdPripad")]
		public int IdPripad {get => _IdPripad; set { _IdPripad = value; _ShouldSerializeIdPripad = true; } }
		
		/// <summary>
		/// A null string is left out of the output. An empty string is written as an empty element
		/// and reads back as empty, not null. Every plain string property below behaves the same
		/// way.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"produkt")]
		public string Produkt {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"pripad_druh")]
		public string PripadDruh {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"cislo_pripadu")]
		public string CisloPripadu {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poznamka")]
		public string Poznamka {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"datum_zahajeno")]
		public System.Nullable<System.DateTime> DatumZahajeno {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"datum_napad")]
		public System.Nullable<System.DateTime> DatumNapad {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"datum_ukonceno")]
		public System.Nullable<System.DateTime> DatumUkonceno {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"stav")]
		public string Stav {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"zpusob_ukonceni")]
		public string ZpusobUkonceni {get; set; }
		
		/// <summary>
		/// Null means no value and is kept apart from 0. The element text must be a plain integer
		/// within Int32 range, or deserialization fails.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_zamestnanec_zodpovida")]
		public System.Nullable<int> IdZamestnanecZodpovida {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_zamestnanec_vyrizuje")]
		public System.Nullable<int> IdZamestnanecVyrizuje {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"umisteni")]
		public string Umisteni {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"oddeleni")]
		public string Oddeleni {get; set; }
		
		/// <summary>
		/// Kept as a string, so leading zeros and non-numeric characters round-trip unchanged. No
		/// number parsing happens on read.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"cislo_navrhu")]
		public string CisloNavrhu {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"znacka")]
		public string Znacka {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_pripad_navrh")]
		public System.Nullable<int> IdPripadNavrh {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"balik")]
		public string Balik {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"typ_portfolia")]
		public System.Nullable<int> TypPortfolia {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"DSIDVychozi")]
		public string DSIDVychozi {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"IDIS")]
		public string IDIS {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_import_sablona_log")]
		public System.Nullable<int> IdImportSablonaLog {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText1")]
		public string PoleText1 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText1_meta")]
		public string PoleText1Meta {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText2")]
		public string PoleText2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText2_meta")]
		public string PoleText2Meta {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText3")]
		public string PoleText3 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText3_meta")]
		public string PoleText3Meta {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKVec")]
		public string AKVec {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKIdSubjektUctovatNa")]
		public System.Nullable<int> AKIdSubjektUctovatNa {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKDruhOdmeny")]
		public string AKDruhOdmeny {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKOdmenaCastka")]
		public System.Nullable<decimal> AKOdmenaCastka {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKIntervalUctovani")]
		public string AKIntervalUctovani {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKPausalTyp")]
		public string AKPausalTyp {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKPausalCastka")]
		public System.Nullable<decimal> AKPausalCastka {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKZpusobFakturace")]
		public string AKZpusobFakturace {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKUpresneni")]
		public string AKUpresneni {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKAccessString")]
		public string AKAccessString {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKOdmenaPoznamka")]
		public string AKOdmenaPoznamka {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKDatumSkartace")]
		public System.Nullable<System.DateTime> AKDatumSkartace {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_posta_ucet")]
		public System.Nullable<int> IdPostaUcet {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKIdSazbaPraci")]
		public System.Nullable<int> AKIdSazbaPraci {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKOdhadPraci")]
		public System.Nullable<decimal> AKOdhadPraci {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKMesicniPausal")]
		public System.Nullable<decimal> AKMesicniPausal {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Anonymizovano")]
		public System.Nullable<System.DateTime> Anonymizovano {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Anonymizoval")]
		public System.Nullable<int> Anonymizoval {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Pseudonymizovano")]
		public System.Nullable<System.DateTime> Pseudonymizovano {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Pseudonymizoval")]
		public System.Nullable<int> Pseudonymizoval {get; set; }
		
		/// <summary>
		/// A nullable Guid. hexBinary holds only byte[], so the Guid is written in its text form, and
		/// 32 hex digits without dashes read too.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleGUID1")]
		public System.Nullable<System.Guid> PoleGUID1 {get; set; }
		
		/// <summary>
		/// The attribute only annotates the field and does not assign it. Here it matches the int's
		/// CLR default, so a new instance reports SysZadal 0 with its flag false.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(0)]
		private int _SysZadal;
		/// <summary>
		/// Raised by any SysZadal assignment. Read together with SysZadal, it separates an
		/// untouched 0 from an assigned one.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeSysZadal;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_zadal")]
		public int SysZadal {get => _SysZadal; set { _SysZadal = value; _ShouldSerializeSysZadal = true; } }
		
		/// <summary>
		/// The annotated value is DateTime.MinValue, which default(DateTime) already holds, so a
		/// fresh instance reports it as its sys_zadano until the setter runs.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(typeof(System.DateTime), "0001-01-01T00:00:00")]
		private System.DateTime _SysZadano;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeSysZadano;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_zadano")]
		public System.DateTime SysZadano {get => _SysZadano; set { _SysZadano = value; _ShouldSerializeSysZadano = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_upravil")]
		public System.Nullable<int> SysUpravil {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_upraveno")]
		public System.Nullable<System.DateTime> SysUpraveno {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(typeof(System.Guid), "00000000000000000000000000000000")]
		private System.Guid _SysRowId;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeSysRowId;
		
		/// <summary>
		/// Guid values are written as text in the dashed 8-4-4-4-12 hex digit grouping.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_rowid")]
		public System.Guid SysRowId {get => _SysRowId; set { _SysRowId = value; _ShouldSerializeSysRowId = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_batch_id")]
		public System.Nullable<int> SysBatchId {get; set; }
		
		/// <summary>
		/// Written as hexBinary, two hex digits per byte, so the bytes 0x00, 0x1F, 0xA0 become
		/// 001FA0. A null array leaves the element out.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_rowversion", DataType = @"hexBinary")]
		public byte[] SysRowVersion {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"MenaVyuctovani")]
		public string MenaVyuctovani {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"CastkaSazbyPraci")]
		public System.Nullable<decimal> CastkaSazbyPraci {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleGUID2")]
		public System.Nullable<System.Guid> PoleGUID2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleGUID3")]
		public System.Nullable<System.Guid> PoleGUID3 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"CastkaSazbyPraci2")]
		public System.Nullable<decimal> CastkaSazbyPraci2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"CastkaSazbyPraci3")]
		public System.Nullable<decimal> CastkaSazbyPraci3 {get; set; }
		
		/// <summary>
		/// The bool starts false, which matches the annotation, so only the flag below can tell an
		/// explicit false from one never assigned.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeOmezenyPristup;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeOmezenyPristup;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_omezeny_pristup")]
		public bool JeOmezenyPristup {get => _JeOmezenyPristup; set { _JeOmezenyPristup = value; _ShouldSerializeJeOmezenyPristup = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"cislo_pripadu_cislem")]
		public System.Nullable<long> CisloPripaduCislem {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKMesicniPausalPocetHodin")]
		public System.Nullable<decimal> AKMesicniPausalPocetHodin {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_source_id")]
		public string SysSourceId {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeUctovatNaKlienta;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeUctovatNaKlienta;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_uctovat_na_klienta")]
		public bool JeUctovatNaKlienta {get => _JeUctovatNaKlienta; set { _JeUctovatNaKlienta = value; _ShouldSerializeJeUctovatNaKlienta = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"datum_reportu")]
		public System.Nullable<System.DateTime> DatumReportu {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeAktivniMesicniPausal;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeAktivniMesicniPausal;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_aktivni_mesicni_pausal")]
		public bool JeAktivniMesicniPausal {get => _JeAktivniMesicniPausal; set { _JeAktivniMesicniPausal = value; _ShouldSerializeJeAktivniMesicniPausal = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"mesicni_pausal_poznamka")]
		public string MesicniPausalPoznamka {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeVystavitFakturuMesicniPausal;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeVystavitFakturuMesicniPausal;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_vystavit_fakturu_mesicni_pausal")]
		public bool JeVystavitFakturuMesicniPausal {get => _JeVystavitFakturuMesicniPausal; set { _JeVystavitFakturuMesicniPausal = value; _ShouldSerializeJeVystavitFakturuMesicniPausal = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_source_id_comp")]
		public string SysSourceIdComp {get; set; }
		
		/// <summary>
		/// The element name id_cas_osa_posledni differs from the property name. Matching uses only
		/// ElementName, so renaming the property leaves the XML unchanged, while changing
		/// ElementName stops existing documents from filling it.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_cas_osa_posledni")]
		public System.Nullable<int> IdCasovaOsaPosledni {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_tag_posledni_akce")]
		public System.Nullable<int> IdTagPosledniAkce {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"posledni_akce")]
		public System.Nullable<System.DateTime> PosledniAkceDatum {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"tarifni_hodnota")]
		public System.Nullable<decimal> TarifniHodnota {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sazba_za_ukon")]
		public System.Nullable<decimal> SazbaZaUkon {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeSazbaZaUkonRucne;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeSazbaZaUkonRucne;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_sazba_za_ukon_rucne")]
		public bool JeSazbaZaUkonRucne {get => _JeSazbaZaUkonRucne; set { _JeSazbaZaUkonRucne = value; _ShouldSerializeJeSazbaZaUkonRucne = true; } }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JePovodnovaSleva;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJePovodnovaSleva;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_povodnova_sleva")]
		public bool JePovodnovaSleva {get => _JePovodnovaSleva; set { _JePovodnovaSleva = value; _ShouldSerializeJePovodnovaSleva = true; } }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeZastoupeniViceOsob;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeZastoupeniViceOsob;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_zastoupeni_vice_osob")]
		public bool JeZastoupeniViceOsob {get => _JeZastoupeniViceOsob; set { _JeZastoupeniViceOsob = value; _ShouldSerializeJeZastoupeniViceOsob = true; } }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeUstanoveniMax5000;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeUstanoveniMax5000;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_ustaveni_max_5000")]
		public bool JeUstanoveniMax5000 {get => _JeUstanoveniMax5000; set { _JeUstanoveniMax5000 = value; _ShouldSerializeJeUstanoveniMax5000 = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKIdSubjektDodavatel")]
		public System.Nullable<int> AKIdSubjektDodavatel {get; set; }
		
		/// <summary>
		/// Nothing here checks it against IdPripad, so a value equal to this record's own IdPripad
		/// is kept as it is.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_pripad_nadrizeny")]
		public System.Nullable<int> IdPripadNadrizeny {get; set; }
		
		/// <summary>
		/// Here the annotated value 1 differs from the field's starting value. The attribute
		/// assigns nothing, so a new instance holds 0 with its flag false until IdNastaveniZakaznik
		/// is set or read from XML.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(1)]
		private int _IdNastaveniZakaznik;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeIdNastaveniZakaznik;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_nastaveni_zakaznik")]
		public int IdNastaveniZakaznik {get => _IdNastaveniZakaznik; set { _IdNastaveniZakaznik = value; _ShouldSerializeIdNastaveniZakaznik = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"je_interni_spis")]
		public System.Nullable<bool> JeInterniSpis {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_zadal_txt")]
		public string SysZadalTxt {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_upravil_txt")]
		public string SysUpravilTxt {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"NastaveniZakazniks", IsNullable = true)]
		public NastaveniZakaznik FK_NastaveniZakaznik_IdNastaveniZakaznik_Detail {get; set;}
		}
}
