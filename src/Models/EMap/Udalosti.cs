/*
 * Maps one event record to and from XML with XmlSerializer. IdUdalost goes out as an attribute of
 * the Udalosti root element, each other mapped property as a child element under its ElementName,
 * and a list of AKFinanceNaklady objects as repeated elements at the end. Value members that must
 * always hold something pair a private store with a public XmlIgnore flag that their setter
 * raises, so callers can see which ones were assigned, by code or by deserialization finding their
 * element. Nullable and reference members use null for absence instead. Beyond the setters there
 * is no behaviour, and no value is derived from another here.
 */
namespace JalviLor.Models.EMap
{
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Fixes the top-level element name: deserializing a document whose root element is not Udalosti
/// fails rather than returning an empty object.
/// </summary>
[System.Xml.Serialization.XmlRootAttribute(ElementName = @"Udalosti", IsNullable = false)]
public class Udalosti
	{
		 
		/// <summary>
		/// The attribute mapping sits on the public property, as XmlSerializer maps only public
		/// members.
		/// </summary>
		private int _IdUdalost;
		/// <summary>
		/// Raised by every IdUdalost assignment, including the one the deserializer makes when the
		/// IdUdalost attribute is present. For a new object it stays false.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeIdUdalost;
		
		/// <summary>
		/// A non-numeric or out-of-range attribute value, such as IdUdalost="abc" or one above
		/// 2147483647, makes deserialization fail rather than leaving 0.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName = @"IdUdalost")]
		public int IdUdalost {get => _IdUdalost; set { _IdUdalost = value; _ShouldSerializeIdUdalost = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_subjekt")]
		public System.Nullable<int> IdSubjekt {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_subjekt_kontaktni_osoba_seq")]
		public System.Nullable<int> IdSubjektKontaktniOsobaSeq {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_zamestnanec")]
		public System.Nullable<int> IdZamestnanec {get; set; }
		
		/// <summary>
		/// A nullable int: null stays distinct from 0, and this class does not tie it to any
		/// Pripady object or check that such a case exists.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_pripad")]
		public System.Nullable<int> IdPripad {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"datum")]
		public System.Nullable<System.DateTime> Datum {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"zacatek")]
		public System.Nullable<System.DateTime> Zacatek {get; set; }
		
		/// <summary>
		/// Zacatek and Konec are separate nullable values. Nothing here checks that Konec comes
		/// after Zacatek or that either falls on Datum.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"konec")]
		public System.Nullable<System.DateTime> Konec {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_udalost_seznam")]
		public System.Nullable<int> IdUdalostSeznam {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"misto")]
		public string Misto {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"vysledek")]
		public string Vysledek {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poznamka")]
		public string Poznamka {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"opakovani")]
		public string Opakovani {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"upozorneni1")]
		public string Upozorneni1 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"upozorneni_datum1")]
		public System.Nullable<System.DateTime> UpozorneniDatum1 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"upozorneni2")]
		public string Upozorneni2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"upozorneni_datum2")]
		public System.Nullable<System.DateTime> UpozorneniDatum2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"stav")]
		public string Stav {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_ukol")]
		public System.Nullable<int> IdUkol {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poradi")]
		public System.Nullable<int> Poradi {get; set; }
		
		/// <summary>
		/// Kept as a string, unlike Poradi, so any text round-trips, including non-numeric text,
		/// and no number parsing happens on read.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poradi_puvodni")]
		public string PoradiPuvodni {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"datum_pm")]
		public System.Nullable<System.DateTime> DatumPM {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"vyvesit_do")]
		public System.Nullable<System.DateTime> VyvesitDo {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"vyveseno")]
		public System.Nullable<System.DateTime> Vyveseno {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sveseno")]
		public System.Nullable<System.DateTime> Sveseno {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText1")]
		public string PoleText1 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText2")]
		public string PoleText2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText3")]
		public string PoleText3 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText4")]
		public string PoleText4 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText5")]
		public string PoleText5 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText6")]
		public string PoleText6 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText7")]
		public string PoleText7 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText8")]
		public string PoleText8 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText9")]
		public string PoleText9 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleText10")]
		public string PoleText10 {get; set; }
		
		/// <summary>
		/// The eight PoleCislo members are nullable decimals holding 28 to 29 significant digits,
		/// so 12345678901234567890.5 reads exactly. Text past decimal's range, or written with a
		/// comma separator, makes deserialization fail.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleCislo1")]
		public System.Nullable<decimal> PoleCislo1 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleCislo2")]
		public System.Nullable<decimal> PoleCislo2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleCislo3")]
		public System.Nullable<decimal> PoleCislo3 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleCislo4")]
		public System.Nullable<decimal> PoleCislo4 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleCislo5")]
		public System.Nullable<decimal> PoleCislo5 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleCislo6")]
		public System.Nullable<decimal> PoleCislo6 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleCislo7")]
		public System.Nullable<decimal> PoleCislo7 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleCislo8")]
		public System.Nullable<decimal> PoleCislo8 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleId1")]
		public System.Nullable<int> PoleId1 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleId2")]
		public System.Nullable<int> PoleId2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleId3")]
		public System.Nullable<int> PoleId3 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum1")]
		public System.Nullable<System.DateTime> PoleDatum1 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum2")]
		public System.Nullable<System.DateTime> PoleDatum2 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum3")]
		public System.Nullable<System.DateTime> PoleDatum3 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum4")]
		public System.Nullable<System.DateTime> PoleDatum4 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum5")]
		public System.Nullable<System.DateTime> PoleDatum5 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum6")]
		public System.Nullable<System.DateTime> PoleDatum6 {get; set; }
		
		/// <summary>
		/// poleDatum7 to poleDatum9 keep lowercase C# names. Only ElementName decides the XML name,
		/// so these read and write exactly like poleDatum1 to poleDatum6.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum7")]
		public System.Nullable<System.DateTime> poleDatum7 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum8")]
		public System.Nullable<System.DateTime> poleDatum8 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleDatum9")]
		public System.Nullable<System.DateTime> poleDatum9 {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_posta_prichozi_druh_polozky")]
		public System.Nullable<short> IdPostaPrichoziDruhPolozky {get; set; }
		
		/// <summary>
		/// The bit fields start false as annotated. The flags beside them are the only record of
		/// whether false was actually assigned.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _PoleBit1;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializePoleBit1;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleBit1")]
		public bool PoleBit1 {get => _PoleBit1; set { _PoleBit1 = value; _ShouldSerializePoleBit1 = true; } }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _PoleBit2;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializePoleBit2;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleBit2")]
		public bool PoleBit2 {get => _PoleBit2; set { _PoleBit2 = value; _ShouldSerializePoleBit2 = true; } }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _PoleBit3;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializePoleBit3;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"poleBit3")]
		public bool PoleBit3 {get => _PoleBit3; set { _PoleBit3 = value; _ShouldSerializePoleBit3 = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Tagy")]
		public string Tagy {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKPriznak")]
		public string AKPriznak {get; set; }
		
		/// <summary>
		/// The annotation names 1, but the field is not initialised from it, so a new Udalosti
		/// holds AKPocet 0 with its flag false until the value is assigned or read.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(typeof(decimal), "1")]
		private decimal _AKPocet;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeAKPocet;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKPocet")]
		public decimal AKPocet {get => _AKPocet; set { _AKPocet = value; _ShouldSerializeAKPocet = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKJednotkovaCena")]
		public System.Nullable<decimal> AKJednotkovaCena {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKCastkaZaklad")]
		public System.Nullable<decimal> AKCastkaZaklad {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKCastkaDPH")]
		public System.Nullable<decimal> AKCastkaDPH {get; set; }
		
		/// <summary>
		/// Stored independently of AKCastkaZaklad and AKCastkaDPH. Nothing here recomputes it, so a
		/// document carrying 100 and 21 keeps whatever total it also carries, 121 or otherwise.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKCastkaCelkemSDPH")]
		public System.Nullable<decimal> AKCastkaCelkemSDPH {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKDPH")]
		public System.Nullable<decimal> AKDPH {get; set; }
		
		/// <summary>
		/// A string field, so it starts null, not Z. The annotation assigns nothing, and the
		/// property reads null with its flag false until it is set.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(@"Z")]
		private string _AKSazbaDPHTyp;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeAKSazbaDPHTyp;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKSazbaDPHTyp")]
		public string AKSazbaDPHTyp {get => _AKSazbaDPHTyp; set { _AKSazbaDPHTyp = value; _ShouldSerializeAKSazbaDPHTyp = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKVyuctovaniStav")]
		public string AKVyuctovaniStav {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKPoznamka")]
		public string AKPoznamka {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKDruhOdmeny")]
		public string AKDruhOdmeny {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Objednavatel")]
		public string Objednavatel {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeKoncept;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeKoncept;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"JeKoncept")]
		public bool JeKoncept {get => _JeKoncept; set { _JeKoncept = value; _ShouldSerializeJeKoncept = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"StavDoruceniPosta")]
		public string StavDoruceniPosta {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Mena")]
		public string Mena {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Vyrizeno")]
		public System.Nullable<System.DateTime> Vyrizeno {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Vyridil")]
		public System.Nullable<int> Vyridil {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		private int _SysZadal;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeSysZadal;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_zadal")]
		public int SysZadal {get => _SysZadal; set { _SysZadal = value; _ShouldSerializeSysZadal = true; } }
		
		/// <summary>
		/// Spelled with seven fractional digits, yet it names the same DateTime.MinValue that
		/// default(DateTime) already holds.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(typeof(System.DateTime), "0001-01-01T00:00:00.0000000")]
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
		/// Written as Guid text in the dashed 8-4-4-4-12 grouping. Assigning it raises the flag, so
		/// an assigned Guid is told apart from an untouched one by the flag, not by its value.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_rowid")]
		public System.Guid SysRowId {get => _SysRowId; set { _SysRowId = value; _ShouldSerializeSysRowId = true; } }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_batch_id")]
		public System.Nullable<int> SysBatchId {get; set; }
		
		/// <summary>
		/// Written as hexBinary, two hex digits per byte, so the bytes 0x0A, 0xFF become 0AFF. A
		/// null array leaves the element out of the output.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_rowversion", DataType = @"hexBinary")]
		public byte[] SysRowVersion {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"DruhSablony")]
		public string DruhSablony {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"id_sablona_seq")]
		public System.Nullable<int> IdSablonaSeq {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Predmet")]
		public string Predmet {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_source_id")]
		public string SysSourceId {get; set; }
		
		/// <summary>
		/// A nullable Guid in its text form, as hexBinary holds only byte[].
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"PoleGuid1")]
		public System.Nullable<System.Guid> PoleGuid1 {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeVyrizovatPostuPrichozi;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeVyrizovatPostuPrichozi;
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"JeVyrizovatPostuPrichozi")]
		public bool JeVyrizovatPostuPrichozi {get => _JeVyrizovatPostuPrichozi; set { _JeVyrizovatPostuPrichozi = value; _ShouldSerializeJeVyrizovatPostuPrichozi = true; } }
		
		/// <summary>
		/// Here the store is a private auto-property rather than a field. Because it is private,
		/// XmlSerializer does not map it, so only the public SysSourceIdComp below carries
		/// sys_source_id_comp.
		/// </summary>
		private string _SysSourceIdComp {get; set; }
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeSysSourceIdComp;

		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_source_id_comp")]
		public string SysSourceIdComp {get => _SysSourceIdComp; set { _SysSourceIdComp = value; _ShouldSerializeSysSourceIdComp = true; } }

		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"Cena")]
		public System.Nullable<decimal> Cena {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_zadal_txt")]
		public string SysZadalTxt {get; set; }
		
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"sys_upravil_txt")]
		public string SysUpravilTxt {get; set; }
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		private bool _JeNekompletni;
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool _ShouldSerializeJeNekompletni;
		
		/// <summary>
		/// Same pattern as JeKoncept: the value starts false, and only the flag shows whether
		/// JeNekompletni was assigned or read from a document.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"JeNekompletni")]
		public bool JeNekompletni {get => _JeNekompletni; set { _JeNekompletni = value; _ShouldSerializeJeNekompletni = true; } }
		
		/// <summary>
		/// Each AKFinanceNaklady item is written as its own AKFinanceNakladys element directly
		/// inside Udalosti, with no wrapper element. On reading, every such sibling is collected
		/// into this list in document order.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute(ElementName = @"AKFinanceNakladys", IsNullable = true)]
		public List<AKFinanceNaklady> FK_AKFinanceNaklady_IdUdalost_List {get; set;}
		}
}
