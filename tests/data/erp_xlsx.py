# Writes the two sample workbooks of the ERP imports (run from tests/data: python3 erp_xlsx.py):
# erp_ponuka.xlsx, report 704: the items of enquiry DOP-001 as report 703 exports them, priced by the supplier, and one
# item of its own; erp_cenkros.xlsx, report 707: a Cenkros budget (a set, its part, two items, the total row).
import zipfile
from xml.sax.saxutils import escape

def workbook(name, rows):
    cells = lambda r, row: ''.join('<c r="%s%d" t="str"><v>%s</v></c>' % (chr(65 + i), r, escape(v)) for i, v in enumerate(row))
    sheet = ''.join('<row r="%d">%s</row>' % (r, cells(r, row)) for r, row in enumerate(rows, 1))
    ns = 'xmlns="http://schemas.openxmlformats.org/spreadsheetml/2006/main"'
    rel = 'http://schemas.openxmlformats.org/officeDocument/2006/relationships'
    with zipfile.ZipFile(name, 'w') as z:
        z.writestr('[Content_Types].xml', '<Types xmlns="http://schemas.openxmlformats.org/package/2006/content-types">'
            '<Default Extension="rels" ContentType="application/vnd.openxmlformats-package.relationships+xml"/>'
            '<Default Extension="xml" ContentType="application/xml"/>'
            '<Override PartName="/xl/workbook.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml"/>'
            '<Override PartName="/xl/worksheets/sheet1.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml"/>'
            '<Override PartName="/xl/styles.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml"/></Types>')
        z.writestr('_rels/.rels', '<Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">'
            '<Relationship Id="r1" Type="%s/officeDocument" Target="xl/workbook.xml"/></Relationships>' % rel)
        z.writestr('xl/workbook.xml', '<workbook %s xmlns:r="%s"><sheets><sheet name="List1" sheetId="1" r:id="r1"/></sheets></workbook>' % (ns, rel))
        z.writestr('xl/_rels/workbook.xml.rels', '<Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">'
            '<Relationship Id="r1" Type="%s/worksheet" Target="worksheets/sheet1.xml"/>'
            '<Relationship Id="r2" Type="%s/styles" Target="styles.xml"/></Relationships>' % (rel, rel))
        z.writestr('xl/styles.xml', '<styleSheet %s><cellXfs count="1"><xf numFmtId="0"/></cellXfs></styleSheet>' % ns)
        z.writestr('xl/worksheets/sheet1.xml', '<worksheet %s><sheetData>%s</sheetData></worksheet>' % (ns, sheet))

workbook('erp_ponuka.xlsx', [
    ['id', 'doklad', 'polozka', 'nazov_polozky', 'kod', 'mnozstvo', 'merna_jednotka', 'jednotkova_cena_bez_dph'],
    ['2501', 'DOP-001', '2501', 'Regál kovový 2 m', 'R100', '4', 'ks', '105'],
    ['2501', 'DOP-001', '2502', 'Paleta EUR', 'P200', '10', 'ks', '8'],
    ['', '', '', 'Doprava', 'D1', '1', 'ks', '50']])
workbook('erp_cenkros.xlsx', [
    ['Č.', 'Kód položky', 'Popis', 'MJ', 'Norma', 'Množstvo celkom', 'Cena jednotková', 'Cena celkom'],
    ['1', '2', '3', '4', '5', '6', '7', '8'],
    ['', 'HSV', 'Búracie práce', '', '', '', '', '700'],
    ['', 'HSV-1', 'Búranie priečok', '', '', '', '', '700'],
    ['1', '962031132', 'Búranie priečok z tehál', 'm2', '801-3', '20', '25', '500'],
    ['2', '979081111', 'Odvoz sutiny', 't', '801-3', '4', '50', '200'],
    ['', '', 'Celkom', '', '', '', '', '700']])
