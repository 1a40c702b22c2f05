<Image Id="http://images.cytavan.jp/cytavan_logo_track_thumbnail" Use="TrackThumbnail" />
