# Makes the Arial stand-in: Liberation Sans (metric-compatible with Arial) renamed to the family "Arial".
# Usage: python3 make_arial.py <folder of LiberationSans-*.ttf> <output folder>
# Needs fontTools (Debian: python3-fonttools); the fonts come from Debian's fonts-liberation2.
import os
import sys

from fontTools.ttLib import TTFont

STYLES = [
    ("Regular", "ARIAL.TTF", "Regular", "ArialMT"),
    ("Italic", "ARIALI.TTF", "Italic", "Arial-ItalicMT"),
    ("Bold", "ARIALBD.TTF", "Bold", "Arial-BoldMT"),
    ("BoldItalic", "ARIALBI.TTF", "Bold Italic", "Arial-BoldItalicMT"),
]


def main(source_dir, output_dir):
    os.makedirs(output_dir, exist_ok=True)
    for source, target, subfamily, postscript in STYLES:
        font = TTFont(os.path.join(source_dir, "LiberationSans-%s.ttf" % source))
        full = "Arial" if subfamily == "Regular" else "Arial " + subfamily
        names = {1: "Arial", 3: "Arial stand-in (Liberation Sans) " + subfamily, 4: full, 6: postscript,
                 16: "Arial", 17: subfamily}
        table = font["name"]
        for record in list(table.names):
            if record.nameID in names:
                table.setName(names[record.nameID], record.nameID, record.platformID, record.platEncID, record.langID)
        font.save(os.path.join(output_dir, target))


if __name__ == "__main__":
    main(sys.argv[1], sys.argv[2])
