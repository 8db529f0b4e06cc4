#!/usr/bin/env python3
"""Draws the stage pictures into src/Resources/NormalMapAtlas.png and BigMapAtlas.png, and the blank
chapter illustrations into src/Resources/Illust/<key>.png. Opaque pixels are the filled cells of a
puzzle, transparent ones the empty cells. Positions must match the map table in src/DataBase.cs
(xPos/yPos count from the atlas's left/top). Pure python3: python3 tools/draw_atlases.py"""
import os, struct, zlib

PAL = {'r': (214, 48, 49), 'p': (250, 140, 160), 'o': (240, 140, 30), 'y': (245, 205, 40),
       'g': (60, 160, 70), 'G': (30, 110, 50), 'b': (50, 100, 210), 'c': (90, 200, 230),
       'v': (140, 70, 190), 'k': (120, 75, 40), 'd': (50, 50, 60), 'w': (250, 235, 200), 's': (160, 160, 170)}

def grid(rows):
    # One picture from rows of palette letters; '.' is a transparent pixel.
    return [[PAL.get(ch) for ch in row] for row in rows]

def canvas(w, h):
    return [[None] * w for _ in range(h)]

def fill(pic, cells, col):
    for x, y in cells:
        if 0 <= y < len(pic) and 0 <= x < len(pic[0]):
            pic[y][x] = PAL[col]

def disc(cx, cy, r):
    return [(x, y) for y in range(20) for x in range(20) if (x - cx) ** 2 + (y - cy) ** 2 <= r * r]

def box(x0, y0, x1, y1):
    return [(x, y) for y in range(y0, y1 + 1) for x in range(x0, x1 + 1)]

NORMAL = {  # key: picture, drawn at its (xPos, yPos) on the normal atlas
    '1': grid(["..........", ".rr....rr.", "rprr..rrrr", "rprrrrrrrr", "rrrrrrrrrr",
               ".rrrrrrrr.", "..rrrrrr..", "...rrrr...", "....rr....", ".........."]),          # heart
    '2': grid(["..........", ".....b....", ".....bb...", "bbbbbbbb..", "bcccccccb.",
               "bbbbbbbbb.", "bbbbbbbb..", ".....bb...", ".....b....", ".........."]),          # arrow
    '3': grid(["....rr....", "...rrrr...", "..rrrrrr..", ".rrrrrrrr.", "rrrrrrrrrr",
               ".yyyyyyyy.", ".ycyyyyyy.", ".yyyyykky.", ".yyyyykky.", ".yyyyykky."]),          # house
    '4': grid(["..........", "...gggg...", "...gGGg...", ".gggGGggg.", ".gGGGGGGg.",
               ".gGGGGGGg.", ".gggGGggg.", "...gGGg...", "...gggg...", ".........."]),          # cross
    '5': grid(["...vvvv...", "..vv..vv..", ".vv....vv.", ".vv....vv.", ".vvvvvvvv.",
               ".vvvvvvvv.", ".vv....vv.", ".vv....vv.", ".vv....vv.", ".........."]),          # letter A
    '6': grid(["....gg....", "...gggg...", "..ggGggg..", ".gggggggg.", "..gggGgg..",
               ".gggggggg.", "ggGgggggGg", "....kk....", "....kk....", "...kkkk..."]),          # tree
    '7': grid(["....yy....", "....yy....", "...yyyy...", "yyyyyyyyyy", ".yyyooyyy.",
               "..yyooyy..", "..yyyyyy..", ".yyy..yyy.", ".yy....yy.", ".y......y."]),          # star
    '9': grid([".....rrrrr.....", "...rrrrrrrrr...", "..rrwwrrrrwwr..", ".rrrwwrrrrwwrr.",
               ".rrrrrrrrrrrrr.", "rrwwrrrrrrrwwrr", "rrwwrrrrrrrwwrr", "rrrrrrrrrrrrrrr",
               ".....wwwww.....", ".....wwdwww....", "....wwwwwdw....", "....wwwwwww....",
               "....wwdwwww....", "...wwwwwwwww...", "..ggggggggggg.."]),                        # mushroom
    '10': grid(["..yyy.....", ".yy.yy....", ".y...y....", ".yy.yy....", "..yyy.....",
                "...y......", "...yyyy...", "...y......", "...yyy....", "...y......"]),         # key
    '11': grid(["..........", "....bb....", "..bbbbb..b", ".bdbbbbbbb", "bbbbbcbbb.",
                "bbbbbcbbb.", ".bbbbbbbbb", "..bbbbb..b", "....bb....", ".........."]),        # fish
    '12': grid(["..........", "oooooooo..", "owwwwwwo..", "oooooooooo", "oooooooo.o",
                "oooooooo.o", "ooooooooo.", ".oooooo...", "..oooo....", ".ssssss..."]),       # cup
    '13': grid(["....vv....", "..vvvvvv..", ".vpvvvvpv.", "vvvvvvvvvv", "vpvvpvvpvv",
                "....k.....", "....k.....", "....k.....", ".k..k.....", "..kk......"]),         # umbrella
    '14': grid(["....kk....", "...yyyy...", "..yyyyyy..", "..yoyyyy..", "..yoyyyy..",
                ".yyyyyyyy.", ".yyyyyyyy.", "yyyyyyyyyy", "....oo....", ".........."]),         # bell
    '15': grid(["cccccccccc", "cccccccccc", "......ccc.", ".....ccc..", "....ccc...",
                "...ccc....", "..ccc.....", ".ccc......", "cccccccccc", "cccccccccc"]),         # letter Z
    '16': grid(["o........o", "oo......oo", "opo....opo", "oooooooooo", "oodoooodoo",
                "oooooooooo", "ooooppoooo", ".oodoodoo.", "..oooooo..", ".........."]),        # cat
}

def balloon():   # key 8, 20x20 in four pieces; piece 2 (top right) is left empty
    pic = canvas(20, 20)
    fill(pic, disc(5, 4, 4), 'r')
    fill(pic, [(3, 2), (4, 2), (3, 3)], 'p')
    fill(pic, [(5, 9), (4, 10), (5, 10), (6, 10)], 'k')
    fill(pic, [(5, y) for y in range(11, 17)], 'd')
    fill(pic, box(0, 17, 19, 19), 'g')
    fill(pic, [(2, 16), (13, 16), (16, 15), (16, 16)], 'G')
    return pic

NORMAL_POS = {'1': (0, 0), '2': (10, 0), '3': (20, 0), '4': (30, 0), '5': (40, 0), '6': (50, 0), '7': (60, 0),
              '10': (0, 10), '11': (10, 10), '12': (20, 10), '13': (30, 10), '14': (40, 10), '15': (50, 10),
              '16': (60, 10), '9': (0, 20), '8': (20, 20)}
NORMAL['8'] = balloon()

def sun():       # 10001
    pic = canvas(20, 20)
    for i in range(20):
        if i % 3 == 0:
            fill(pic, [(i, 9), (i, 10), (9, i), (10, i)], 'o')
    fill(pic, [(d, d) for d in range(1, 19)] + [(19 - d, d) for d in range(1, 19)], 'o')
    fill(pic, disc(9.5, 9.5, 6), 'y')
    fill(pic, [(7, 8), (12, 8), (8, 12), (9, 13), (10, 13), (11, 12)], 'k')
    return pic

def kite():      # 10002; piece 3 (bottom left) is left empty
    pic = canvas(20, 20)
    fill(pic, [(x, y) for y in range(10) for x in range(20) if abs(x - 10) + abs(y - 4.5) <= 5.5], 'b')
    fill(pic, [(x, y) for y in range(10) for x in range(20) if abs(x - 10) + abs(y - 4.5) <= 5.5 and x < 10 and y < 5], 'c')
    fill(pic, [(11, 10), (12, 11), (12, 12), (13, 13), (12, 14), (12, 15), (13, 16), (14, 17), (13, 18)], 'd')
    fill(pic, [(14, 12), (11, 15), (15, 17)], 'r')
    return pic

def flower():    # 20001
    pic = canvas(20, 20)
    for cx, cy in ((9.5, 3), (9.5, 10), (6, 6.5), (13, 6.5)):
        fill(pic, disc(cx, cy, 3), 'p')
    fill(pic, disc(9.5, 6.5, 2), 'y')
    fill(pic, box(9, 11, 10, 19), 'g')
    fill(pic, [(11, 15), (12, 14), (13, 14), (14, 13), (8, 16), (7, 15), (6, 15), (5, 14)], 'G')
    return pic

def castle():    # 30001
    pic = canvas(20, 20)
    fill(pic, box(1, 6, 18, 19), 's')
    fill(pic, [(x, y) for x in range(1, 19) for y in (3, 4, 5) if x % 3 != 0], 's')
    fill(pic, box(8, 13, 11, 19), 'k')
    fill(pic, box(4, 9, 5, 11) + box(14, 9, 15, 11), 'd')
    fill(pic, [(9, 0), (10, 0), (11, 1), (9, 1), (9, 2)], 'r')
    return pic

def night():     # 40001; piece 1 (top left) is left empty
    pic = canvas(20, 20)
    fill(pic, [p for p in disc(14.5, 4.5, 4.2) if p not in disc(17, 3.5, 3.6)], 'y')
    fill(pic, [(4, 11), (3, 12), (4, 12), (5, 12), (4, 13)], 'y')
    fill(pic, [p for p in disc(4, 21, 5) + disc(14, 22, 6) if p[1] >= 10], 'G')
    fill(pic, [(12, 15), (13, 16)], 'g')
    return pic

BIG = {'10001': sun(), '10002': kite(), '20001': flower(), '30001': castle(), '40001': night()}
BIG_POS = {'10001': (0, 0), '10002': (20, 0), '20001': (40, 0), '30001': (60, 0), '40001': (80, 0)}

def compose(pics, pos, w, h):
    atlas = canvas(w, h)
    for key, pic in pics.items():
        x0, y0 = pos[key]
        for y, row in enumerate(pic):
            for x, col in enumerate(row):
                atlas[y0 + y][x0 + x] = col
    return atlas

def write_png(path, pic):
    raw = b''.join(b'\0' + b''.join(bytes(c + (255,)) if c else b'\0\0\0\0' for c in row) for row in pic)
    chunk = lambda t, d: struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d) & 0xffffffff)
    with open(path, 'wb') as f:
        f.write(b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', len(pic[0]), len(pic), 8, 6, 0, 0, 0))
                + chunk(b'IDAT', zlib.compress(raw, 9)) + chunk(b'IEND', b''))

def empty_pieces(pic, size):
    # 1-based piece numbers, row by row from the top left, as GameManager.MapDataLoad reads them.
    n = len(pic[0]) // size
    return [i + 1 for i in range(len(pic) // size * n)
            if not any(pic[i // n * size + y][i % n * size + x] for y in range(size) for x in range(size))]

if __name__ == '__main__':
    res = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src', 'Resources')
    os.makedirs(os.path.join(res, 'Illust'), exist_ok=True)
    for key, pic in list(NORMAL.items()) + list(BIG.items()):
        assert all(len(r) == len(pic[0]) for r in pic) and len(pic) == len(pic[0]), key
    write_png(os.path.join(res, 'NormalMapAtlas.png'), compose(NORMAL, NORMAL_POS, 70, 40))
    write_png(os.path.join(res, 'BigMapAtlas.png'), compose(BIG, BIG_POS, 100, 20))
    for key in BIG:
        write_png(os.path.join(res, 'Illust', key + '.png'), [[PAL['w']] * 20 for _ in range(20)])
    for key, pic in list(NORMAL.items()) + list(BIG.items()):
        size = 10 if len(pic) == 20 else 0
        print(key, 'pos', (NORMAL_POS if key in NORMAL else BIG_POS)[key], 'size', len(pic),
              'empty pieces', empty_pieces(pic, size) if size else '-')
